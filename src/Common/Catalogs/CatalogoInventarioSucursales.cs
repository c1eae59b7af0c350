/*
 * A per-product inventory row with internal code, description, stock and price, for one branch
 * list.
 */
namespace Common.Catalogs
{
    public class CatalogoInventarioSucursales
    {
        public long idProducto { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        /// <summary>
        /// Stock and price are doubles, so fractional quantities and amounts fit.
        /// </summary>
        public double existencia { get; set; }
        public double precio { get; set; }
    }
}
