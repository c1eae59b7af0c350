/*
 * Reads and writes user accounts in MySQL. SQL text is prepared once in the constructor, and each
 * method rebuilds the inherited parameters list before calling ExecuteReader,
 * ExecuteReaderParameters or ExecuteNonQuery, because those helpers receive only the SQL string
 * and a connection choice. Creating a user runs a username check, id generation, the insert, a
 * link to every branch and then permission replacement through procesarPermisos; updating reuses
 * procesarPermisos after the update. Passwords are written as SHA-256 hashes from Utils.GetSha256,
 * and usernames are upper-cased for the lookup, the insert and the branch link.
 */
using Common.Catalogs;
using Common.Entities;
using Common.Objetos;
using Common.Querys;
using Common.Utils;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Objetos = Common.Objetos;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Clase de acceso a datos de la entidad Usuario
    /// </summary>
    public class RepositorioUsuario : RepositorioMaestro, IRepositorioUsuario
    {
        /// <summary>
        /// These statements are built once in the constructor and converted with ToString at each
        /// use. Most values reach them through @ placeholders in the shared parameters list.
        /// </summary>
        private StringBuilder select;
        private StringBuilder insert;
        private StringBuilder insertSucursal;
        private StringBuilder validacionUsuario;
        private StringBuilder delete;
        private StringBuilder selectUsuarioPorId;
        private StringBuilder selectObtenerId;
        private StringBuilder selectUsuarioPorPuesto;

        public RepositorioUsuario()
        {
            // The id is @CODIGO_MODELO followed by the first 16 characters of a timestamp made of
            // 14 date-time digits and 6 microsecond digits, so it keeps hundredths of a second.
            // entityAdd reads it with Int64.Parse, so the result must be all digits and fit in a
            // long; a prefix of four or more digits gives 20 digits or more and throws.
            selectObtenerId = new StringBuilder($"select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idUsuario");
            select = new StringBuilder($"select idUsuario,username,estatus from {Objetos.Tablas.USUARIO} order by username");
            insert = new StringBuilder($"insert into {Objetos.Tablas.USUARIO} (idUsuario,username,password,intentos,estatus,idEmpleado,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,clavePersonal) values (@idUsuario,@username,@password,@intentos,@estatus,@idEmpleado,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion,@clavePersonal)");
            // Inserts one USUARIO_SUCURSAL row for each row currently in SUCURSAL, which links the
            // given username to every branch.
            insertSucursal = new StringBuilder($"insert into {Objetos.Tablas.USUARIO_SUCURSAL} (usuario,idSucursal) select @usuario, idSucursal from {Objetos.Tablas.SUCURSAL} ");
            // Exact match on username. entityAdd passes the upper-cased name, so the check agrees
            // with what it stores.
            validacionUsuario = new StringBuilder($"select idUsuario from {Objetos.Tablas.USUARIO} where username=@username");
            delete = new StringBuilder($"delete from {Objetos.Tablas.USUARIO} where idUsuario=@id");
            selectUsuarioPorId = new StringBuilder($"select idUsuario,username,password,intentos,estatus,idEmpleado,usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,clavePersonal from {Objetos.Tablas.USUARIO} where idUsuario=@idUsuario");
            // Left open after "in ": usuariosPorPuesto appends the parenthesized puesto list and
            // the ordering.
            selectUsuarioPorPuesto = new StringBuilder($"select A.username from {Objetos.Tablas.USUARIO} A inner join {Objetos.Tablas.EMPLEADO} B on (A.idEmpleado=B.idEmpleado) where B.idPuesto in ");
        }

        /// <summary>
        /// Returns the new idUsuario on success, -10 when the upper-cased username already exists,
        /// and 0 when no id comes back or the insert affects no rows. The duplicate check and id
        /// generation run only when idUsuario is 0 on cx_BD_Mestra. Any other call inserts the
        /// given idUsuario unchanged and does not check the username.
        /// </summary>
        public long entityAdd(Usuario usuario, TipoConexion tipoConexion)
        {
            long resultado = 0;
            // parameters is inherited and shared by every method, so each call starts a fresh list
            // before adding its values.
            parameters = new List<MySqlParameter>();
            if (usuario.idUsuario == 0 && tipoConexion == TipoConexion.cx_BD_Mestra)
            {
                //verificar si no hay usuario existente
                parameters.Add(new MySqlParameter("@username", usuario.username.ToUpper()));
                var usuarioValidar = ExecuteReaderParameters(validacionUsuario.ToString(), tipoConexion);
                if (usuarioValidar != null && usuarioValidar.Rows.Count > 0)
                {
                    return -10;
                }
                parameters.Clear();
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", usuario.CODIGO_MODELO));
                var dt = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                if (dt == null || dt.Rows.Count == 0)
                {
                    return resultado;
                }
                var dr = dt.Rows[0];
                usuario.idUsuario = Int64.Parse(dr["idUsuario"].ToString());

            }
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idUsuario", usuario.idUsuario));
            parameters.Add(new MySqlParameter("@username", usuario.username.ToUpper()));
            // Only the hash is stored, so usuarioPorId later returns the hash, not the typed
            // password.
            parameters.Add(new MySqlParameter("@password", Utils.GetSha256(usuario.password)));
            parameters.Add(new MySqlParameter("@intentos", usuario.intentos));
            parameters.Add(new MySqlParameter("@estatus", usuario.estatus));
            // usuario.empleado must not be null here, because its idEmpleado fills the idEmpleado
            // column.
            parameters.Add(new MySqlParameter("@idEmpleado", usuario.empleado.idEmpleado));//guarda el id persona
            parameters.Add(new MySqlParameter("@usuarioCreacion", usuario.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", usuario.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", usuario.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", usuario.fechaModificacion));
            parameters.Add(new MySqlParameter("@clavePersonal", usuario.clavePersonal));
            var dRows = ExecuteNonQuery(insert.ToString(), tipoConexion);

            // Branch links and permissions are written only once the user row exists. The branch
            // insert's count replaces dRows and is not inspected, so resultado becomes the id
            // either way.
            if (dRows > 0)//hay resultado positivo
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@usuario", usuario.username.ToUpper()));
                dRows = ExecuteNonQuery(insertSucursal.ToString(), tipoConexion);
                procesarPermisos(usuario, tipoConexion);
                resultado = usuario.idUsuario;
            }
            return resultado;
        }

        /// <summary>
        /// Replaces a user's permissions by sending the delete and the insert as one batch, so old
        /// rows are removed only when a new insert is sent. DEFAULT or ENCARGADO_BEREL load a fixed
        /// list from Listas, USUARIO copies usuarioBase's rows, and a null tipoPermiso inserts the
        /// explicit permisos list. Any other tipoPermiso, or a null one with no permisos, runs
        /// nothing and leaves existing permissions as they are.
        /// </summary>
        private void procesarPermisos(Usuario usuario, TipoConexion tipoConexion)
        {
            //eliminar permisos anteriores si hubiera
            //y guardar nuevos permisos si los hay
            parameters = new List<MySqlParameter>();
            parameters.Clear();
            // @usuario, the upper-cased name, drives the delete and the copy, while
            // @usuarioPermiso carries username as given for the VALUES tuples.
            parameters.Add(new MySqlParameter("@usuario", usuario.username.ToUpper()));
            parameters.Add(new MySqlParameter("@usuarioPermiso", usuario.username));
            var resultado = 0;


            var permisosOriginales = $@"delete from {Objetos.Tablas.USUARIO_PERMISO} where usuario=@usuario; ";

            var sbPermisos = new StringBuilder(permisosOriginales + $" insert into {Objetos.Tablas.USUARIO_PERMISO} (usuario,permiso) values ");
            if (usuario.tipoPermiso != null)
            {
                if (usuario.tipoPermiso.Equals("DEFAULT") || usuario.tipoPermiso.Equals("ENCARGADO_BEREL"))
                {
                    //cuando es default, se ligan los permisos por default
                    var permisosListado = usuario.tipoPermiso.Equals("ENCARGADO_BEREL") ? Listas.permisosEncargadoBerel() : Listas.permisosDefaultUsuario();

                    var lst = new List<string>();
                    foreach (var item in permisosListado)
                    {
                        // Items from Listas go into the SQL text as literals. For two items the
                        // tail reads (@usuarioPermiso,first),(@usuarioPermiso,second); with each
                        // item's text in place.
                        lst.Add($"(@usuarioPermiso,{item})");
                    }
                    sbPermisos.Append(String.Join(",", lst));
                    sbPermisos.Append(";");
                    resultado = ExecuteNonQuery(sbPermisos.ToString(), tipoConexion);
                }
                else if (usuario.tipoPermiso.Equals("USUARIO"))
                {
                    //cuando es usuario, se clonan los permisos del usuario base, se aprovecha la variable sbPermisos para pasar
                    //los storedprocedures a incluir en el insert
                    parameters.Add(new MySqlParameter("@usuarioBase", usuario.usuarioBase));
                    // Rebuilds sbPermisos instead of appending to it. The insert selects every
                    // permission row of usuarioBase and stores it under the upper-cased name, so a
                    // base with no rows leaves the user with none.
                    sbPermisos = new StringBuilder(permisosOriginales + $" insert into {Objetos.Tablas.USUARIO_PERMISO} (usuario,permiso) select @usuario,permiso from {Objetos.Tablas.USUARIO_PERMISO} where usuario=@usuarioBase; ");
                    resultado = ExecuteNonQuery(sbPermisos.ToString(), tipoConexion);
                }
            }
            else if (usuario.permisos != null && usuario.permisos.Count() > 0)
            {
                var lst = new List<string>();
                var indice = 0;
                foreach (var item in usuario.permisos)
                {
                    // Each permission gets its own numbered parameter. For example, three entries
                    // give @permiso0 to @permiso2 and three tuples joined by commas.
                    parameters.Add(new MySqlParameter($"@permiso{indice}", item));
                    lst.Add($"(@usuarioPermiso,@permiso{indice})");
                    indice++;
                }
                sbPermisos.Append(String.Join(",", lst));
                sbPermisos.Append(";");
                resultado = ExecuteNonQuery(sbPermisos.ToString(), tipoConexion);
            }
        }

        /// <summary>
        /// Deletes only the USUARIO row with that id, on cx_BD_Mestra. Branch and permission rows
        /// are not touched here.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@id", id));
            return ExecuteNonQuery(delete.ToString(), TipoConexion.cx_BD_Mestra);
        }

        public IEnumerable<Usuario> entityList()
        {
            ConsultaUsuario cu = new ConsultaUsuario();
            // The ConsultaUsuario catalog query runs on the master connection and must return
            // idUsuario, username, estatus and empleadoStr.
            var dt = ExecuteReader(cu.catalogoUsuario().ToString(), TipoConexion.cx_BD_Mestra);
            List<Usuario> lista = new List<Usuario>();
            foreach (DataRow dr in dt.Rows)
            {
                
                // filtro joins username and empleadoStr with no separator, so ABC and XYZ give
                // ABCXYZ.
                lista.Add(new Usuario
                {
                    idUsuario = Int64.Parse(dr["idUsuario"].ToString()),
                    username = dr["username"].ToString(),
                    estatus = (EstatusEntidad)Int32.Parse(dr["estatus"].ToString()),
                    empleadoStr = dr["empleadoStr"].ToString(),
                    filtro = $"{dr["username"]}{dr["empleadoStr"]}"

                });
            }
            return lista;
        }

        /// <summary>
        /// Updates the row found by idUsuario, adding the password only when actualizarPassword is
        /// true. ConsultaUsuario.actualizarUsuario receives the same flag, so its statement and the
        /// parameters agree. username is not changed here, but procesarPermisos reads it, so it
        /// must be set. Returns idUsuario when a row was updated; otherwise it returns 0 and
        /// permissions stay as they were.
        /// </summary>
        public long entityUpdate(Usuario usuario, TipoConexion tipoConexion)
        {
            long resultado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idUsuario", usuario.idUsuario));
            if (usuario.actualizarPassword)
            {
                parameters.Add(new MySqlParameter("@password", Utils.GetSha256(usuario.password)));
            }
            parameters.Add(new MySqlParameter("@intentos", usuario.intentos));
            parameters.Add(new MySqlParameter("@estatus", usuario.estatus));
            parameters.Add(new MySqlParameter("@idEmpleado", usuario.empleado.idEmpleado));
            parameters.Add(new MySqlParameter("@usuarioModificacion", usuario.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", usuario.fechaModificacion));
            parameters.Add(new MySqlParameter("@clavePersonal", usuario.clavePersonal));
            var consultaUsuario = new ConsultaUsuario();
            var dRows = ExecuteNonQuery(consultaUsuario.actualizarUsuario(usuario.actualizarPassword).ToString(), tipoConexion);

            if (dRows > 0)//hay resultado positivo
            {
                procesarPermisos(usuario, tipoConexion);
                resultado = usuario.idUsuario;
            }
            return resultado;
        }
        /// <summary>
        /// Returns null when no row matches. Otherwise the Usuario carries the stored hash as
        /// password, and its empleado holds only idEmpleado.
        /// </summary>
        public Usuario usuarioPorId(long idUsuario, TipoConexion tipoConexion)
        {
            Usuario usuario = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idUsuario", idUsuario));
            var dt = ExecuteReaderParameters(selectUsuarioPorId.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                usuario = new Usuario();
                var dr = dt.Rows[0];
                usuario.idUsuario = Int64.Parse(dr["idUsuario"].ToString());
                usuario.username = dr["username"].ToString();
                usuario.password = dr["password"].ToString();
                usuario.intentos = Int32.Parse(dr["intentos"].ToString());
                usuario.estatus = (EstatusEntidad)Int32.Parse(dr["estatus"].ToString());
                usuario.empleado = new Empleado { idEmpleado = Int64.Parse(dr["idEmpleado"].ToString()) };
                usuario.usuarioCreacion = dr["usuarioCreacion"].ToString();
                usuario.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                usuario.usuarioModificacion = dr["usuarioModificacion"].ToString();
                usuario.fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString());
                usuario.clavePersonal = dr["clavePersonal"].ToString();
            }
            return usuario;
        }

        /// <summary>
        /// A list holding just 0 means all users: the plain select returns estatus, and users with
        /// estatus 0 are skipped. Any other list is inlined as integers, so [3,5] gives "in (3,5)
        /// order by A.username". That join returns only username, which is why the estatus check
        /// stays off on this path.
        /// </summary>
        public IEnumerable<string> usuariosPorPuesto(List<int> puestos, bool esCombo)
        {
            var registros = new DataTable();
            bool soloActivos = false;

            if (puestos.Count() == 1 && puestos.First() == 0) //es con todos los usuarios
            {
                registros = ExecuteReader(select.ToString(), TipoConexion.cx_BD_Mestra);
                soloActivos = true;
            }
            else
            {
                var consultaPuestos = new StringBuilder(selectUsuarioPorPuesto.ToString());
                consultaPuestos.Append("(");
                consultaPuestos.Append(String.Join<int>(",", puestos));
                consultaPuestos.Append(") order by A.username");
                registros = ExecuteReader(consultaPuestos.ToString(), TipoConexion.cx_BD_Mestra);
            }

            var listadoUsuarios = new List<string>();
            if (esCombo)
            {
                // Combo lists start with this placeholder before any username.
                listadoUsuarios.Add("SELECCIONE...");
            }
            foreach (DataRow r in registros.Rows)
            {
                if (soloActivos)
                {
                    if (Int32.Parse(r["estatus"].ToString()) == 0)
                    {
                        continue;
                    }
                }
                listadoUsuarios.Add(r["username"].ToString());
            }
            return listadoUsuarios;
        }


        /// <summary>
        /// Stores the SHA-256 hash of the new password and stamps fechaModificacion with the
        /// database's now(). Returns true only when a row with that id was updated.
        /// </summary>
        public bool actualizarPassword(long idUsuario, string password)
        {
            bool resultado = false;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idUsuario", idUsuario));
            parameters.Add(new MySqlParameter("@password", Utils.GetSha256(password)));
            var dRows = ExecuteNonQuery($"update {Objetos.Tablas.USUARIO} set password=@password,fechaModificacion=now() where idUsuario=@idUsuario ", TipoConexion.cx_BD_Mestra);
            if (dRows > 0)
            {
                resultado = true;
            }
            return resultado;
        }

        /// <summary>
        /// Same pattern as actualizarPassword, but for the atiende column, which is stored as
        /// given.
        /// </summary>
        public bool actualizarAtiende(long idUsuario, string atiende)
        {
            bool resultado = false;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idUsuario", idUsuario));
            parameters.Add(new MySqlParameter("@atiende", atiende));
            int dRows = ExecuteNonQuery($"update {Objetos.Tablas.USUARIO} set atiende=@atiende,fechaModificacion=now() where idUsuario=@idUsuario ", TipoConexion.cx_BD_Mestra);
            if (dRows > 0)
            {
                resultado = true;
            }
            return resultado;
        }
    }
}
