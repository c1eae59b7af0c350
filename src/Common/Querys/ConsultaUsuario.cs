/*
 * Builds the SQL text for user maintenance and returns it in a StringBuilder. One query lists each
 * user with their employee's full name. The other updates a user, and it only includes the
 * password column when asked to.
 */
using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaUsuario
    {
        /// <summary>
        /// Usuarios con el nombre de su empleado (empleadoStr)
        /// </summary>
        public StringBuilder catalogoUsuario()
        {
            // Both joins are left joins, so users without an employee or person still appear. For
            // them, ifnull turns the null name into an empty empleadoStr.
            return new StringBuilder(string.Format("select A.idUsuario, A.username, A.estatus, ifnull(concat_ws(' ', C.nombre, C.apellidoPaterno, C.apellidoMaterno), '') as empleadoStr from {0} A left join {1} B on (A.idEmpleado=B.idEmpleado) left join {2} C on (B.idPersona=C.idPersona) order by A.username", Tablas.USUARIO, Tablas.EMPLEADO, Tablas.PERSONA));
        }

        /// <summary>
        /// Actualiza el usuario; el password solo cuando se pide
        /// </summary>
        public StringBuilder actualizarUsuario(bool actualizarPassword)
        {
            // When actualizarPassword is true, the set clause starts "password=@password,
            // intentos=..." and the caller must bind @password. When it is false, that part is an
            // empty string and the password column is left unchanged.
            return new StringBuilder(string.Format("update {0} set {1}intentos=@intentos, estatus=@estatus, idEmpleado=@idEmpleado, usuarioModificacion=@usuarioModificacion, fechaModificacion=@fechaModificacion, clavePersonal=@clavePersonal where idUsuario=@idUsuario", Tablas.USUARIO, actualizarPassword ? "password=@password, " : ""));
        }
    }
}
