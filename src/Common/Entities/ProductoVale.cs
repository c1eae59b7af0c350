/*
 * One product line of a voucher linked by idVale, with cantidad, precio, importe, code,
 * description, productoReferencia and cantidadVenta, all stored as assigned.
 */
namespace Common.Entities
{
    public class ProductoVale
    {
        public int idProductoVale { get; set; }
        public long idVale { get; set; }
        public long idProducto { get; set; }
        public double cantidad { get; set; }
        public double precio { get; set; }
        public double importe { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        public long productoReferencia { get; set; }
        public double cantidadVenta { get; set; }
    }
}
