/*
 * Plain data holder for a product line in a sale, with no logic. The product id and codes are
 * text, productoReferencia is a long, and quantities, prices, tax, stock and weight are all
 * double.
 */
namespace Common.Views
{
    public class ProductoVenta
    {
        public string idProducto { get; set; }
        public string codigoInterno { get; set; }
        public string codigoBarra { get; set; }
        public string descripcion { get; set; }
        public double cantidad { get; set; }
        public double iva { get; set; }
        public double precioVenta { get; set; }
        public double precioCompra { get; set; }
        public double existencia { get; set; }
        public long productoReferencia { get; set; }
        public double cantidadVenta { get; set; }
        public double peso { get; set; }
        public bool esBase { get; set; }
    }
}
