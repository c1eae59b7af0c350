/*
 * Builds the query for a voucher's product lines, joined with the product catalog for code,
 * description, reference and sale quantity; the caller binds @idVale.
 */
using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaVale
    {
        public StringBuilder productosVale()
        {
            return new StringBuilder(string.Format("select A.idProductoVale, A.idVale, A.idProducto, A.cantidad, A.precio, A.importe, B.codigoInterno, B.descripcion, B.productoReferencia, B.cantidadVenta " +
                "from {0} A inner join {1} B on (A.idProducto=B.idProducto) where A.idVale=@idVale", Tablas.PRODUCTO_VALE, Tablas.PRODUCTO));
        }
    }
}
