/*
 * A product shortage at a branch: product id, code and description, reporter, EstatusFaltante
 * status, creation and attention user and date, modifying machine and a filter text.
 */
using System;
using Common.ValueObjects;

namespace Common.Entities
{
    public class Faltante
    {
        public int idFaltante { get; set; }
        public long idProducto { get; set; }
        public string descripcion { get; set; }
        public string codigoInterno { get; set; }
        public string reporta { get; set; }
        public EstatusFaltante estatus { get; set; }
        public long idSucursal { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioAtencion { get; set; }
        public DateTime fechaAtencion { get; set; }
        public string maquinaModificacion { get; set; }
        /// <summary>
        /// A text field stored with the record, separate from the shortage data.
        /// </summary>
        public string filtro { get; set; }
    }
}
