/*
 * Supplier row carrying both a supplier id and a supplier-product link id, plus contact data.
 * fechaCreacion stays DateTime.MinValue until it is set.
 */
using System;

namespace Common.Catalogs
{
    public class CatalogoProveedor
    {
        public long idProveedor { get; set; }
        public long idProveedorProducto { get; set; }
        public string proveedor { get; set; }
        public string telefono { get; set; }
        public string contacto { get; set; }
        public string condicion { get; set; }
        public string correo { get; set; }
        public long idPersona { get; set; }
        public string areaProveedor { get; set; }
        public string modoContacto { get; set; }
        public DateTime fechaCreacion { get; set; }
        public bool esPrincipal { get; set; }
    }
}
