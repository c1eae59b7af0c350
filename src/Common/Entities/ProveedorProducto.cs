/*
 * Plain data holder linking a product id to a supplier id, with stock, a principal flag, a
 * Sucursal id and audit fields. It has no behavior, so no code here ties these values together.
 */
using System;

namespace Common.Entities
{
    public class ProveedorProducto
    {
        /// <summary>
        /// Settable, unlike the get-only CODIGO_MODELO on several sibling classes, so a caller or
        /// serializer can overwrite this default.
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "13";
        public long idProveedorProducto { get; set; }
        public long idProducto { get; set; }
        public long idProveedor { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        public string proveedor { get; set; }
        public double existencia { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public bool esPrincipal { get; set; }
        public long idSucursal { get; set; }
    }
}
