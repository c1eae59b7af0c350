/*
 * One product line of a damaged-material record linked by idMaterialDaniado, with cantidadOrigen,
 * cantidadDaniada, precio, branch and renglon position.
 */
namespace Common.Entities
{
    public class ProductoMaterialDaniado
    {
        public int idProductoMaterialDaniado { get; set; }
        public long idMaterialDaniado { get; set; }
        public long idProducto { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        public long productoReferencia { get; set; }
        public double cantidadVenta { get; set; }
        public double precio { get; set; }
        public double cantidadOrigen { get; set; }
        /// <summary>
        /// Not checked against cantidadOrigen in this class.
        /// </summary>
        public double cantidadDaniada { get; set; }
        public long idSucursal { get; set; }
        public int renglon { get; set; }
    }
}
