namespace Common.Entities
{
    public class ProductoMaterialDaniado
    {
        public long idProducto { get; set; }
        public long productoReferencia { get; set; }
        public double cantidadDaniada { get; set; }
        public double cantidadVenta { get; set; }
    }
}
