/*
 * One product line of a consumption record linked by idConsumo, with cantidad, precio, importe and
 * description. codigoConcepto and codigoProducto are string codes held beside codigoInterno.
 */
namespace Common.Entities
{
    public class ProductoConsumo
    {
        public int idProductoConsumo { get; set; }
        public long idConsumo { get; set; }
        public long idProducto { get; set; }
        public double cantidad { get; set; }
        public double precio { get; set; }
        /// <summary>
        /// Not computed here from cantidad times precio.
        /// </summary>
        public double importe { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        public long productoReferencia { get; set; }
        public double cantidadVenta { get; set; }
        public string codigoConcepto { get; set; }
        public string codigoProducto { get; set; }
    }
}
