using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaClasificacion
    {
        /// <summary>
        /// Tabla del calendario de compras a proveedores (sin constante en Tablas)
        /// </summary>
        private const string CALENDARIO_COMPRAS = "calendario_compras";

        /// <summary>
        /// Guarda la clasificación y el porcentaje acumulado del renglón y pasa la clasificación al producto en la sucursal
        /// </summary>
        public StringBuilder actualizarClasificacionPorcentaje()
        {
            return new StringBuilder(string.Format("update {0} set clasificacion=@clasificacion, sumaPorcentaje=@sumaPorcentaje where idProductoClasificacion=@idProductoClasificacion; " +
                "update {1} set clasificacion=@clasificacion where idProducto=@idProducto and idSucursal=@idSucursal", Tablas.PRODUCTO_CLASIFICACION, Tablas.PRODUCTO_SUCURSAL));
        }

        /// <summary>
        /// El proveedor ya tiene compra en esa fecha (otro registro que @idCalendarioCompras)
        /// </summary>
        public StringBuilder validacionFechaProveedor()
        {
            return new StringBuilder(string.Format("select idCalendarioCompras from {0} where fechaCompra=@fechaCompra and idProveedor=@idProveedor and idCalendarioCompras<>@idCalendarioCompras", CALENDARIO_COMPRAS));
        }

        /// <summary>
        /// Alta (idCalendarioCompras 0) o cambio del día de compra de un proveedor
        /// </summary>
        public StringBuilder agregarCalendarioCompras(int idCalendarioCompras)
        {
            if (idCalendarioCompras == 0)
            {
                return new StringBuilder(string.Format("insert into {0} (fechaCompra, idProveedor, usuarioCreacion, fechaCreacion, usuarioModificacion, fechaModificacion) " +
                    "values (@fechaCompra, @idProveedor, @usuarioCreacion, now(), @usuarioModificacion, now())", CALENDARIO_COMPRAS));
            }
            return new StringBuilder(string.Format("update {0} set fechaCompra=@fechaCompra, idProveedor=@idProveedor, usuarioModificacion=@usuarioModificacion, fechaModificacion=now() " +
                "where idCalendarioCompras=@idCalendarioCompras", CALENDARIO_COMPRAS));
        }

        /// <summary>
        /// Un registro (idCalendarioCompras distinto de 0) o las compras del mes de fechaCompra (yyyy-MM-dd)
        /// </summary>
        public StringBuilder listaCalendarioCompras(int idCalendarioCompras, string fechaCompra)
        {
            return new StringBuilder(string.Format("select A.idCalendarioCompras, A.fechaCompra, A.idProveedor, concat_ws(' ', C.nombre, C.apellidoPaterno, C.apellidoMaterno) as nombreProveedor, " +
                "A.usuarioCreacion, A.fechaCreacion, A.usuarioModificacion, A.fechaModificacion from {0} A left join {1} B on (A.idProveedor=B.idProveedor) left join {2} C on (B.idPersona=C.idPersona) where {3} order by A.fechaCompra, nombreProveedor",
                CALENDARIO_COMPRAS, Tablas.PROVEEDOR, Tablas.PERSONA,
                idCalendarioCompras != 0 ? "A.idCalendarioCompras=" + idCalendarioCompras : string.Format("date_format(A.fechaCompra, '%Y-%m')=date_format('{0}', '%Y-%m')", fechaCompra)));
        }

        /// <summary>
        /// Proveedores a los que toca comprar en @fechaCompra, con sus datos de contacto
        /// </summary>
        public StringBuilder proveedorCompras()
        {
            return new StringBuilder(string.Format("select A.idCalendarioCompras, A.fechaCompra, A.idProveedor, concat_ws(' ', C.nombre, C.apellidoPaterno, C.apellidoMaterno) as nombreProveedor, " +
                "B.telefono, B.contacto, B.correo from {0} A inner join {1} B on (A.idProveedor=B.idProveedor) left join {2} C on (B.idPersona=C.idPersona) where A.fechaCompra=@fechaCompra order by nombreProveedor",
                CALENDARIO_COMPRAS, Tablas.PROVEEDOR, Tablas.PERSONA));
        }

        public StringBuilder eliminarCalendarioCompras()
        {
            return new StringBuilder(string.Format("delete from {0} where idCalendarioCompras=@idCalendarioCompras", CALENDARIO_COMPRAS));
        }
    }
}
