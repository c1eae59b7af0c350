/*
 * Builds the SQL text that reads the lines of one adquisición with their product catalog data; the
 * caller binds @idAdquisicion and runs it.
 */
using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaAdquisicion
    {
        /// <summary>
        /// Productos de la adquisición @idAdquisicion con sus datos de catálogo
        /// </summary>
        public StringBuilder productosAdquisicion()
        {
            // The inner join drops any line whose idProducto has no product row.
            return new StringBuilder(string.Format("select A.idProductoAdquisicion, A.idAdquisicion, A.idProducto, A.cantidad, A.precio, A.importe, P.codigoInterno, P.descripcion, P.productoReferencia, P.cantidadVenta " +
                "from {0} A inner join {1} P on (P.idProducto=A.idProducto) where A.idAdquisicion=@idAdquisicion", Tablas.PRODUCTO_ADQUISICION, Tablas.PRODUCTO));
        }
    }
}
