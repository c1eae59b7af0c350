using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de los movimientos de almacén (ajustes de existencia)
    /// </summary>
    public class ConsultaAjusteAlmacen
    {
        /// <summary>
        /// Existencia del producto (@idProducto) en la sucursal (@idSucursal), con su línea y su cantidad de venta
        /// </summary>
        public StringBuilder selectExistencia()
        {
            return new StringBuilder(string.Format("select A.existencia as existenciaActual, B.idLinea, B.cantidadVenta from {0} A inner join {1} B on (A.idProducto=B.idProducto) " +
                "where A.idProducto=@idProducto and A.idSucursal=@idSucursal", Tablas.PRODUCTO_SUCURSAL, Tablas.PRODUCTO));
        }

        /// <summary>
        /// Existencia del uniforme (@idUniforme)
        /// </summary>
        public StringBuilder selectExistenciaUniforme()
        {
            return new StringBuilder(string.Format("select existencia as existenciaActual from {0} where idUniforme=@idUniforme", Tablas.UNIFORME));
        }

        /// <summary>
        /// Registro de que el elemento (@idElemento, @tipoElemento) ya movió su existencia
        /// </summary>
        public StringBuilder validarAjusteMovimientoExistente()
        {
            return new StringBuilder("select idElemento from ajuste_almacen_elemento where idElemento=@idElemento and tipoElemento=@tipoElemento");
        }

        public StringBuilder insertarAjusteMovimiento()
        {
            return new StringBuilder("insert into ajuste_almacen_elemento (idElemento, tipoElemento, numeroViaje, usuarioCreacion, fechaCreacion) values (@idElemento, @tipoElemento, @numeroViaje, @usuarioCreacion, now())");
        }
    }
}
