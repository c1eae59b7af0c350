namespace Common.Entities
{
    public class ProductoConsumo
    {
        public long idProducto { get; set; }
        public string codigoProducto { get; set; }
        public long productoReferencia { get; set; }
        public double cantidad { get; set; }
        public double cantidadVenta { get; set; }
    }
}
