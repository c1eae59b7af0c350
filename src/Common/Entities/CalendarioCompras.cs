/*
 * Purchase calendar entry for one supplier and date. It holds the supplier both as a Proveedor
 * object and as the idProveedor string and nombreProveedor text.
 */
using System;

namespace Common.Entities
{
    public class CalendarioCompras
    {
        public int idCalendarioCompras { get; set; }
        public DateTime fechaCompra { get; set; }
        public string dia { get; set; }
        public Proveedor proveedor { get; set; }
        public string idProveedor { get; set; }
        public string nombreProveedor { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
