using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaVarias
    {
        /// <summary>
        /// Deja como único proveedor principal del producto en la sucursal al registro @idProveedorProducto y lo pone en el producto
        /// </summary>
        public StringBuilder actualizarProveedorPrincipal()
        {
            return new StringBuilder(string.Format("update {0} set esPrincipal=0 where idProducto=@idProducto and idSucursal=@idSucursal and idProveedorProducto<>@idProveedorProducto; " +
                "update {1} set idProveedor=@idProveedor where idProducto=@idProducto", Tablas.PROVEEDOR_PRODUCTO, Tablas.PRODUCTO));
        }

        /// <summary>
        /// Proveedores de @idProducto en la sucursal @idSucursal, el principal primero
        /// </summary>
        public StringBuilder proveedoresProducto()
        {
            return new StringBuilder(string.Format("select A.idProveedorProducto, A.idProveedor, concat_ws(' ', C.nombre, C.apellidoPaterno, C.apellidoMaterno) as proveedor, " +
                "B.telefono, B.contacto, B.condicion, B.correo, B.idPersona, A.fechaCreacion, A.esPrincipal from {0} A inner join {1} B on (A.idProveedor=B.idProveedor) " +
                "left join {2} C on (B.idPersona=C.idPersona) where A.idProducto=@idProducto and A.idSucursal=@idSucursal order by A.esPrincipal desc, A.fechaCreacion",
                Tablas.PROVEEDOR_PRODUCTO, Tablas.PROVEEDOR, Tablas.PERSONA));
        }

        /// <summary>
        /// Registros del mismo proveedor y producto en la sucursal, sin contar el propio @idProveedorProducto cuando se edita
        /// </summary>
        public StringBuilder validarProveedorExistente(long idProveedorProducto)
        {
            return new StringBuilder(string.Format("select idProveedorProducto from {0} where idProveedor=@idProveedor and idProducto=@idProducto and idSucursal=@idSucursal{1}",
                Tablas.PROVEEDOR_PRODUCTO, idProveedorProducto == 0 ? "" : " and idProveedorProducto<>@idProveedorProducto"));
        }

        /// <summary>
        /// Teléfonos registrados con el número @telefono, sin contar el propio @idTelefono cuando se edita
        /// </summary>
        public StringBuilder validarTelefonoExistente(long idTelefono)
        {
            return new StringBuilder(string.Format("select idTelefono from {0} where telefono=@telefono{1}", Tablas.TELEFONO, idTelefono == 0 ? "" : " and idTelefono<>@idTelefono"));
        }
    }
}
