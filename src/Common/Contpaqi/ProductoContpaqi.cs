/*
 * A product line on a portal invoice, tied by idFacturaPortal. It holds product and unit codes,
 * stock-control and product-type codes, warehouse, units, price and creation audit.
 */
using System;

namespace Common.Contpaqi
{
    public class ProductoContpaqi
    {
        public int idProductoContpaqi { get; set; }
        public long idFacturaPortal { get; set; }
        public long idProducto { get; set; }
        public string codigoProducto { get; set; }
        public string codigoUnidadBase { get; set; }
        /// <summary>
        /// controlExistencia and tipoProducto are plain ints; nothing here restricts their values.
        /// </summary>
        public int controlExistencia { get; set; }
        public int tipoProducto { get; set; }
        public DateTime fechaAltaProducto { get; set; }
        public string codigoAlmacen { get; set; }
        public double unidades { get; set; }
        public double precio { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
    }
}
