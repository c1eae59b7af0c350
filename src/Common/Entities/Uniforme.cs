/*
 * Data holder for an Uniforme with code, cost, status and audit fields. It also carries the id,
 * code and stock of a linked product as plain values, not as an object reference.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class Uniforme
    {
        /// <summary>
        /// Settable, so callers may replace this default.
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "37";
        public long idUniforme { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public double costo { get; set; }
        public EstatusEntidad estatus { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public long idProducto { get; set; }
        public string codigoProducto { get; set; }
        public double existencia { get; set; }
    }
}
