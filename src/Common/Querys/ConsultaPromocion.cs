using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaPromocion
    {
        /// <summary>
        /// Promociones con el código y la descripción de su producto base y de su producto de promoción
        /// </summary>
        private string selectPromocion()
        {
            return string.Format("select A.idPromocion, A.codigo, A.consecutivo, A.descripcion, A.descripcionLarga, A.inicioVigencia, A.finVigencia, A.estatus, A.tipoPromocion, " +
                "A.productoBase, B.codigoInterno as codigoInternoBase, B.descripcion as productoBaseDescripcion, A.cantidadProductoBase, A.productoPromocion, " +
                "C.codigoInterno as codigoInternoPromocion, C.descripcion as productoPromocionDescripcion, A.cantidadProductoPromocion, A.procentajePromocion, A.sucursalAlta, " +
                "A.fechaCreacion, A.usuarioCreacion, A.fechaModificacion, A.usuarioModificacion, A.cantidadBase, A.sucursalPromocion, " +
                "if(A.sucursalPromocion=0, 'TODAS', concat('SUCURSAL ', A.sucursalPromocion)) as sucursalPromocionStr " +
                "from {0} A left join {1} B on (A.productoBase=B.idProducto) left join {1} C on (A.productoPromocion=C.idProducto) ", Tablas.PROMOCION, Tablas.PRODUCTO);
        }

        public StringBuilder buscarPromocion()
        {
            return new StringBuilder(selectPromocion() + "where A.consecutivo=@consecutivo");
        }

        public StringBuilder promocionPorId()
        {
            return new StringBuilder(selectPromocion() + "where A.idPromocion=@idPromocion");
        }

        /// <summary>
        /// Promociones activas y vigentes hoy del producto base @productoBase
        /// </summary>
        public StringBuilder buscarPromocionProducto()
        {
            return new StringBuilder(selectPromocion() + "where A.productoBase=@productoBase and A.estatus=1 and curdate() between A.inicioVigencia and A.finVigencia order by A.consecutivo");
        }

        /// <summary>
        /// Promociones en el estatus dado; idLinea 0 = todas las líneas del producto base
        /// </summary>
        public StringBuilder listaPromociones(int estatus, int idLinea)
        {
            return new StringBuilder(selectPromocion() + string.Format("where A.estatus={0}{1} order by A.consecutivo desc", estatus, idLinea == 0 ? "" : " and B.idLinea=" + idLinea));
        }

        /// <summary>
        /// Líneas de los productos base que tienen promociones
        /// </summary>
        public StringBuilder obtenerLineasPromocion()
        {
            return new StringBuilder(string.Format("select distinct C.idLinea, C.descripcion from {0} A inner join {1} B on (A.productoBase=B.idProducto) inner join {2} C on (B.idLinea=C.idLinea) order by C.descripcion",
                Tablas.PROMOCION, Tablas.PRODUCTO, Tablas.LINEA));
        }
    }
}
