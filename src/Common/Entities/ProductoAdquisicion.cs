/*
 * One product line of an acquisition, linked by idAdquisicion and idProducto, with code,
 * description, cantidad, precio and importe, plus productoReferencia and cantidadVenta.
 */
namespace Common.Entities
{
    public class ProductoAdquisicion
    {
        public int idProductoAdquisicion { get; set; }
        public long idAdquisicion { get; set; }
        public long idProducto { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        public double cantidad { get; set; }
        public double precio { get; set; }
        /// <summary>
        /// Stored as assigned, not derived from cantidad and precio.
        /// </summary>
        public double importe { get; set; }
        public long productoReferencia { get; set; }
        public double cantidadVenta { get; set; }
    }
}
