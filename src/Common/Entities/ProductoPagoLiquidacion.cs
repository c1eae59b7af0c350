/*
 * One product line of a settlement payment linked by idPagoLiquidacion, with cantidad, precio,
 * importe, precioDescuento, descuento, codes and description.
 */
namespace Common.Entities
{
    public class ProductoPagoLiquidacion
    {
        public int idProductoPagoLiquidacion { get; set; }
        public long idPagoLiquidacion { get; set; }
        public long idProducto { get; set; }
        public double cantidad { get; set; }
        public double precio { get; set; }
        public double importe { get; set; }
        /// <summary>
        /// Stored separately from precio and descuento; none of the three is derived from the
        /// others here.
        /// </summary>
        public double precioDescuento { get; set; }
        public double descuento { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        public long productoReferencia { get; set; }
        public double cantidadVenta { get; set; }
    }
}
