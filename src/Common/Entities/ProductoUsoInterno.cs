/*
 * One product line of an internal-use record linked by idUsoInterno, with code, description,
 * productoReferencia, cantidadVenta, cantidad, precio and importe.
 */
namespace Common.Entities
{
    public class ProductoUsoInterno
    {
        public int idProductoUsoInterno { get; set; }
        public long idUsoInterno { get; set; }
        public long idProducto { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        public long productoReferencia { get; set; }
        public double cantidadVenta { get; set; }
        public double cantidad { get; set; }
        public double precio { get; set; }
        /// <summary>
        /// Not computed from cantidad and precio here.
        /// </summary>
        public double importe { get; set; }
    }
}
