/*
 * Reads and writes per-machine equipment settings, mail server settings and branch mail addresses
 * in MySQL through the inherited RepositorioMaestro helpers. The generic entity methods of
 * IRepositorioConfiguracion throw NotSupportedException; the work is done by the extra methods,
 * each of which sets the inherited parameters list, runs one statement prepared in the constructor
 * and maps the first or every result row to an object. The current machine is identified by
 * Environment.MachineName, and the equipment type of a row is resolved against the in-memory
 * Listas.catalogoTipoEquipo list rather than read from the database. Lookups return null when no
 * row matches, including correosSucursal, which returns null instead of an empty list.
 */
using Common.Catalogs;
using Common.Entities;
using Common.Objetos;
using Common.Utils;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Only the methods outside the contract region reach the database; the parameters field they
    /// fill is the one the inherited execute helpers read.
    /// </summary>
    public class RepositorioConfiguracion : RepositorioMaestro, IRepositorioConfiguracion
    {

        private StringBuilder selectTipoEquipo;
        private StringBuilder selectServidor;
        private StringBuilder insertTipoEquipo;
        private StringBuilder updateTipoEquipo;
        private StringBuilder selectConfiguracionCorreo;
        private StringBuilder selectCorreoSucursal;

        public RepositorioConfiguracion()
        {
            // Equipment rows are looked up by the machine name bound when obtenerTipoEquipo runs.
            selectTipoEquipo = new StringBuilder(string.Format(@"select idTipoEquipo, idTipo, nombreEquipo, usuarioReportar, dispositivoEncuesta from {0} where nombreEquipo=@nombreEquipo", Tablas.TIPO_EQUIPO));
            // Matches rows with idTipo 1 and binds no parameters, so obtenerServidor can use the
            // plain ExecuteReader.
            selectServidor = new StringBuilder(string.Format(@"select idTipoEquipo, idTipo, nombreEquipo, usuarioReportar, dispositivoEncuesta from {0} where idTipo=1", Tablas.TIPO_EQUIPO));
            // idTipoEquipo is not supplied, so its value is left to the table.
            insertTipoEquipo = new StringBuilder(string.Format(@"insert into {0} (idTipo,nombreEquipo,usuarioReportar,dispositivoEncuesta) values (@idTipo,@nombreEquipo,@usuarioReportar,@dispositivoEncuesta)", Tablas.TIPO_EQUIPO));
            // Both idTipoEquipo and nombreEquipo must match, and nombreEquipo is only a filter
            // here, so actualizarTipoEquipo cannot rename a row.
            updateTipoEquipo = new StringBuilder(string.Format(@"update {0} set idTipo=@idTipo, usuarioReportar=@usuarioReportar,dispositivoEncuesta=@dispositivoEncuesta where idTipoEquipo=@idTipoEquipo and nombreEquipo=@nombreEquipo ", Tablas.TIPO_EQUIPO));
            // from is quoted with backticks because it is a reserved word in MySQL; the mapper
            // reads it back under the column name from.
            selectConfiguracionCorreo = new StringBuilder(string.Format(@"select idConfiguracionCorreo, codigo, descripcion, host, port, username, password, `from` from {0} where codigo=@codigo", Tablas.CONFIGURACION_CORREO));
            selectCorreoSucursal = new StringBuilder(string.Format(@"select idCorreoSucursal,idSucursal,correo,descripcion from {0} where idSucursal=@idSucursal", Tablas.CORREO_SUCURSAL));
        }

        #region Métodos del contrato

        /// <summary>
        /// All four contract methods throw NotSupportedException; callers must use the specific
        /// methods in the next region.
        /// </summary>
        public long entityAdd(Configuracion entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Configuracion> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(Configuracion entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Métodos no abstractos
        /// <summary>
        /// Returns the equipment row registered for the machine running this code, or null when the
        /// name is not registered; if the name appears more than once only the first row is used.
        /// </summary>
        public TipoEquipo obtenerTipoEquipo()
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@nombreEquipo", System.Environment.MachineName));

            TipoEquipo tipoEquipo = null;
            var ds = ExecuteReaderParameters(selectTipoEquipo.ToString(), TipoConexion.Automatica);

            if (ds != null && ds.Rows.Count > 0)
            {
                var row = ds.Rows[0];
                tipoEquipo = new TipoEquipo()
                {
                    idTipoEquipo = int.Parse(row["idTipoEquipo"].ToString()),
                    tipoEquipo = Listas.catalogoTipoEquipo().Where(x => x.idTipo == int.Parse(row["idTipo"].ToString())).First(),
                    nombreEquipo = row["nombreEquipo"].ToString(),
                    usuarioReportar = row["usuarioReportar"].ToString(),
                    dispositivoEncuesta= row["dispositivoEncuesta"].ToString()
                };
            }

            return tipoEquipo;
        }

        /// <summary>
        /// Returns the first row with idTipo 1 whatever the machine name, or null when there is
        /// none; the type is resolved the same way as in obtenerTipoEquipo.
        /// </summary>
        public TipoEquipo obtenerServidor()
        {
            TipoEquipo tipoEquipo = null;
            var ds = ExecuteReader(selectServidor.ToString(), TipoConexion.Automatica);

            if (ds.Rows.Count > 0)
            {
                var row = ds.Rows[0];

                tipoEquipo = new TipoEquipo()
                {
                    idTipoEquipo = int.Parse(row["idTipoEquipo"].ToString()),
                    tipoEquipo = Listas.catalogoTipoEquipo().Where(x => x.idTipo == int.Parse(row["idTipo"].ToString())).First(),
                    nombreEquipo = row["nombreEquipo"].ToString(),
                    usuarioReportar = row["usuarioReportar"].ToString(),
                    dispositivoEncuesta = row["dispositivoEncuesta"].ToString()
                };
            }

            return tipoEquipo;
        }

        /// <summary>
        /// Inserts a new equipment row and returns the affected-row count, not the new id;
        /// tipoEquipo.tipoEquipo must be non-null to read idTipo.
        /// </summary>
        public int guardarTipoEquipo(TipoEquipo tipoEquipo)
        {
            int retorno = 0;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTipo", tipoEquipo.tipoEquipo.idTipo));
            parameters.Add(new MySqlParameter("@nombreEquipo", tipoEquipo.nombreEquipo));
            parameters.Add(new MySqlParameter("@usuarioReportar", tipoEquipo.usuarioReportar));
            parameters.Add(new MySqlParameter("@dispositivoEncuesta", tipoEquipo.dispositivoEncuesta));

            retorno = ExecuteNonQuery(insertTipoEquipo.ToString(), TipoConexion.Automatica, "");

            return retorno;
        }

        /// <summary>
        /// Updates type, reporting user and survey device of the row matching both idTipoEquipo and
        /// nombreEquipo and returns the affected-row count, which is zero when no row matched both
        /// keys.
        /// </summary>
        public int actualizarTipoEquipo(TipoEquipo tipoEquipo)
        {
            int retorno = 0;           

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTipoEquipo", tipoEquipo.idTipoEquipo));
            parameters.Add(new MySqlParameter("@idTipo", tipoEquipo.tipoEquipo.idTipo));
            parameters.Add(new MySqlParameter("@nombreEquipo", tipoEquipo.nombreEquipo));
            parameters.Add(new MySqlParameter("@usuarioReportar", tipoEquipo.usuarioReportar));
            parameters.Add(new MySqlParameter("@dispositivoEncuesta", tipoEquipo.dispositivoEncuesta));

            retorno = ExecuteNonQuery(updateTipoEquipo.ToString(), TipoConexion.Automatica, "");

            return retorno;
        }

        /// <summary>
        /// Loads the mail server settings for one codigo, or null when none exists; port must parse
        /// as an integer, and if the codigo repeats only the first row is used.
        /// </summary>
        public ConfiguracionCorreo configuracionCorreo(string codigo)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@codigo", codigo));

            ConfiguracionCorreo configuracionCorreo = null;

            var ds = ExecuteReaderParameters(selectConfiguracionCorreo.ToString(), TipoConexion.Automatica);

            if (ds != null && ds.Rows.Count > 0)
            {
                var row = ds.Rows[0];
                configuracionCorreo = new ConfiguracionCorreo()
                {
                    idConfiguracionCorreo = int.Parse(row["idConfiguracionCorreo"].ToString()),
                    codigo=row["codigo"].ToString(),
                    host = row["host"].ToString(),
                    port = int.Parse(row["port"].ToString()),
                    username = row["username"].ToString(),
                    password = row["password"].ToString(),
                    from = row["from"].ToString()
                };
            }

            return configuracionCorreo;
        }

        /// <summary>
        /// Lists the mail addresses registered for one branch, mapping every row; both ids must
        /// parse as long values or the whole call throws.
        /// </summary>
        public List<CorreoSucursal> correosSucursal(long idSucursal)
        {
            List<CorreoSucursal> correoSucursal = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            var ds = ExecuteReaderParameters(selectCorreoSucursal.ToString(), TipoConexion.Automatica);

            if (ds != null && ds.Rows.Count > 0)
            {
                correoSucursal = new List<CorreoSucursal>();

                foreach (DataRow row in ds.Rows)
                {
                    correoSucursal.Add(new CorreoSucursal()
                    {
                        idCorreoSucursal = long.Parse(row["idCorreoSucursal"].ToString()),
                        idSucursal = long.Parse(row["idSucursal"].ToString()),
                        correo = row["correo"].ToString(),
                        descripcion = row["descripcion"].ToString(),
                    });
                }
            }

            return correoSucursal;
        }
        #endregion
    }
}
