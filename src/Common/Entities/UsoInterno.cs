/*
 * Data holder for an UsoInterno with no behavior. It carries a Sucursal, status, type and Area,
 * the names in solicita, autoriza and entrega, comments, audit fields and its ProductoUsoInterno
 * lines.
 */
using System;
using System.Collections.Generic;
using Common.ValueObjects;

namespace Common.Entities
{
    public class UsoInterno
    {
        /// <summary>
        /// Get-only; SaldoFavor carries the same string.
        /// </summary>
        public string CODIGO_MODELO { get; } = "38";

        public long idUsoInterno { get; set; }
        public int consecutivo { get; set; }
        public Sucursal sucursal { get; set; }
        public EstatusUsoInterno estatus { get; set; }
        public TipoUsoInterno tipo { get; set; }
        public Area area { get; set; }
        public string solicita { get; set; }
        public string autoriza { get; set; }
        public string entrega { get; set; }
        public string comentarios { get; set; }
        public string comentariosEstatus { get; set; }
        /// <summary>
        /// Null until assigned, so callers must create it before adding lines.
        /// </summary>
        public List<ProductoUsoInterno> productosUsoInterno { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
