using Common.Objetos;
using Common.ValueObjects;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de los usos internos de producto
    /// </summary>
    public class ConsultaUsoInterno
    {
        /// <summary>
        /// Consecutivo del folio (@idFolio) en la sucursal y el id del uso interno
        /// </summary>
        public StringBuilder selectSecuenciaIdentificador()
        {
            return new StringBuilder("select obtenerSecuencia(@idFolio,@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idUsoInterno");
        }

        /// <summary>
        /// Productos del uso interno; los de taller son refacciones
        /// </summary>
        public StringBuilder seleccionarProductos(TipoUsoInterno tipo)
        {
            if (tipo == TipoUsoInterno.Interno)
            {
                return new StringBuilder(string.Format("select A.idProductoUsoInterno,A.idUsoInterno,A.idProducto,B.codigoInterno,B.descripcion,A.cantidad,B.productoReferencia,B.cantidadVenta,A.precio,A.importe from {0} A inner join {1} B on (A.idProducto=B.idProducto) where A.idUsoInterno=@idUsoInterno",
                    Tablas.PRODUCTO_USO_INTERNO, Tablas.PRODUCTO));
            }
            return new StringBuilder(string.Format("select A.idProductoUsoInterno,A.idUsoInterno,A.idProducto,B.codigo as codigoInterno,B.descripcion,A.cantidad,A.idProducto as productoReferencia,1 as cantidadVenta,A.precio,A.importe from {0} A inner join {1} B on (A.idProducto=B.idRefaccion) where A.idUsoInterno=@idUsoInterno",
                Tablas.PRODUCTO_USO_INTERNO, Tablas.REFACCION));
        }
    }
}
