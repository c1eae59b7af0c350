/*
 * Authenticates users and manages their permissions, mostly on the cx_BD_Mestra connection, with
 * all SQL texts prepared in the constructor. login and validacionPassword share one path:
 * buscarUsuario fetches the user by uppercased username, and validarUsuario returns an empty
 * string on success or a Spanish message otherwise. Only login then copies the first row into the
 * static UsuarioLoginCache. autorizar adds a permission check on top of the password check.
 * Permissions are plain username–permission rows that asignarPermiso adds and eliminarPermiso
 * removes.
 */
using Common.Cache;
using Common.Entities;
using Common.Objetos;
using Common.Utils;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Seguridad: login, menús y permisos, autorizaciones y sucursales de los usuarios,
    /// sobre las tablas de usuario, permisos y sucursales que escribe RepositorioUsuario
    /// </summary>
    public class RepositorioSeguridad : RepositorioMaestro, IRepositorioSeguridad
    {
        #region SQL
        private StringBuilder selectUsuario;
        private StringBuilder selectMenusPermisos;
        private StringBuilder selectPermisos;
        private StringBuilder insertPermiso;
        private StringBuilder deletePermiso;
        private StringBuilder selectSucursales;
        #endregion

        #region Constructor
        public RepositorioSeguridad()
        {
            selectUsuario = new StringBuilder(string.Format("select idUsuario, username, password, estatus, idEmpleado from {0} where username=@username", Tablas.USUARIO));
            selectMenusPermisos = new StringBuilder("select idPermiso, descripcion, padre from permiso where padre=@padre order by idPermiso");
            selectPermisos = new StringBuilder(string.Format("select permiso from {0} where usuario=@usuario order by permiso", Tablas.USUARIO_PERMISO));
            // Inserts only when the same user and permission pair is absent, so assigning a
            // permission twice leaves a single row.
            insertPermiso = new StringBuilder(string.Format("insert into {0} (usuario, permiso) select @usuario, @permiso from dual where not exists (select 1 from {0} where usuario=@usuario and permiso=@permiso)", Tablas.USUARIO_PERMISO));
            deletePermiso = new StringBuilder(string.Format("delete from {0} where usuario=@usuario and permiso=@permiso", Tablas.USUARIO_PERMISO));
            selectSucursales = new StringBuilder(string.Format("select idSucursal from {0} where usuario=@usuario order by idSucursal", Tablas.USUARIO_SUCURSAL));
        }
        #endregion

        #region IRepositorioSeguridad
        /// <summary>
        /// Valida usuario y contraseña; si son correctos llena UsuarioLoginCache y regresa vacío, si no el mensaje del error
        /// </summary>
        public string login(string usuario, string password)
        {
            // The password is checked before any cache write, so a failed login leaves
            // UsuarioLoginCache as it was.
            DataTable dt = buscarUsuario(usuario);
            string mensaje = validarUsuario(dt, password);
            if (mensaje.Length == 0)
            {
                // Only the first matching row is used if the lookup returns several.
                DataRow dr = dt.Rows[0];
                UsuarioLoginCache.idUsuario = Int64.Parse(dr["idUsuario"].ToString());
                UsuarioLoginCache.username = dr["username"].ToString();
                UsuarioLoginCache.estatus = Int32.Parse(dr["estatus"].ToString());
                // idPersona in the cache is filled from the idEmpleado column.
                UsuarioLoginCache.idPersona = Int64.Parse(dr["idEmpleado"].ToString());
            }
            return mensaje;
        }

        /// <summary>
        /// Menús (permisos) hijos del menú padre
        /// </summary>
        public IEnumerable<Permiso> listaMenusPermisos(string padre)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@padre", padre));
            // padre is bound as the given string and parsed back as an int from each row.
            DataTable dt = ExecuteReaderParameters(selectMenusPermisos.ToString(), TipoConexion.cx_BD_Mestra);
            List<Permiso> lista = new List<Permiso>();
            foreach (DataRow dr in dt.Rows)
            {
                lista.Add(new Permiso
                {
                    idPermiso = Int32.Parse(dr["idPermiso"].ToString()),
                    descripcion = dr["descripcion"].ToString(),
                    padre = Int32.Parse(dr["padre"].ToString())
                });
            }
            return lista;
        }

        /// <summary>
        /// Looks up permission names for the username exactly as given, with no uppercasing, on the
        /// chosen connection.
        /// </summary>
        public List<string> obtenerPermisos(string username, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@usuario", username));
            DataTable dt = ExecuteReaderParameters(selectPermisos.ToString(), tipoConexion);
            List<string> permisos = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                permisos.Add(dr["permiso"].ToString());
            }
            return permisos;
        }

        public void asignarPermiso(string usuario, string permiso)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@usuario", usuario));
            parameters.Add(new MySqlParameter("@permiso", permiso));
            // The affected-row count is discarded, so callers cannot tell whether a row was added.
            ExecuteNonQuery(insertPermiso.ToString(), TipoConexion.cx_BD_Mestra);
        }

        public void eliminarPermiso(string usuario, string permiso)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@usuario", usuario));
            parameters.Add(new MySqlParameter("@permiso", permiso));
            // Removing a permission the user lacks affects no rows, and that count is discarded
            // too.
            ExecuteNonQuery(deletePermiso.ToString(), TipoConexion.cx_BD_Mestra);
        }

        /// <summary>
        /// Autoriza una operación: usuario y contraseña correctos y el usuario tiene el permiso; vacío si autoriza, si no el mensaje
        /// </summary>
        public string autorizar(string usuario, string password, string permisoValidar)
        {
            // Because && short-circuits, permissions are queried only when the password check
            // passed. The match with permisoValidar is an exact, case-sensitive string comparison.
            string mensaje = validacionPassword(usuario, password);
            // usuario is uppercased for the password lookup but not here: 'juan' is checked as
            // 'JUAN' for the password and as 'juan' for permissions.
            if (mensaje.Length == 0 && !obtenerPermisos(usuario, TipoConexion.cx_BD_Mestra).Contains(permisoValidar))
            {
                mensaje = "El usuario no tiene el permiso para esta operación.";
            }
            return mensaje;
        }

        /// <summary>
        /// Sucursales (idSucursal) a las que tiene acceso el usuario
        /// </summary>
        public List<string> obtenerSucursales(string usuario, TipoConexion tipoConexion)
        {
            // Branch ids come back as strings, ordered by idSucursal.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@usuario", usuario));
            DataTable dt = ExecuteReaderParameters(selectSucursales.ToString(), tipoConexion);
            List<string> sucursales = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                sucursales.Add(dr["idSucursal"].ToString());
            }
            return sucursales;
        }

        /// <summary>
        /// Valida usuario y contraseña sin iniciar sesión; vacío si son correctos, si no el mensaje
        /// </summary>
        public string validacionPassword(string usuario, string password)
        {
            // Runs the same checks as login without touching UsuarioLoginCache.
            return validarUsuario(buscarUsuario(usuario), password);
        }
        #endregion

        private DataTable buscarUsuario(string usuario)
        {
            parameters = new List<MySqlParameter>();
            // Uppercasing means 'juan' and 'Juan' both query the username 'JUAN'.
            parameters.Add(new MySqlParameter("@username", usuario.ToUpper()));
            return ExecuteReaderParameters(selectUsuario.ToString(), TipoConexion.cx_BD_Mestra);
        }

        private string validarUsuario(DataTable dt, string password)
        {
            // Checks run in a fixed order: missing, then inactive, then password. An inactive user
            // therefore gets the inactive message even with a wrong password.
            if (dt == null || dt.Rows.Count == 0)
            {
                return "El usuario no existe.";
            }
            DataRow dr = dt.Rows[0];
            if ((EstatusEntidad)Int32.Parse(dr["estatus"].ToString()) == EstatusEntidad.Inactivo)
            {
                return "El usuario está inactivo.";
            }
            // The stored value must equal the lowercase hex SHA-256 of the UTF-8 password, 64
            // characters long. Equals is case-sensitive, so a hash stored in uppercase hex never
            // matches.
            if (!dr["password"].ToString().Equals(Utils.GetSha256(password)))
            {
                return "La contraseña es incorrecta.";
            }
            // The empty string is the success signal that login and autorizar test with Length ==
            // 0.
            return "";
        }
    }
}
