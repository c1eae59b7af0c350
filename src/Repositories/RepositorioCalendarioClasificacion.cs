/*
 * Stores and reads classification calendars and purchase calendars in MySQL through the query
 * helpers inherited from RepositorioMaestro. SQL for the classification calendar table is built
 * once in the constructor, while the purchase-calendar and percentage queries come from
 * ConsultaClasificacion on each call. Every method first replaces the inherited parameters list
 * and then runs its query, so no values from an earlier call carry over. Rows are mapped to
 * entities field by field through string parsing. entityList, entityAdd and
 * obtenerUltimaClasificacion scope their queries to the branch held in
 * UsuarioLoginCache.sucursalActual.
 */
using Common.Cache;
using Common.Entities;
using Common.Objetos;
using Common.Querys;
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
    public class RepositorioCalendarioClasificacion : RepositorioMaestro, IRepositorioCalendarioClasificacion
    {
        /// <summary>
        /// Insert text with ten named placeholders, filled by entityAdd from the entity after its
        /// identifier has been fetched.
        /// </summary>
        private StringBuilder insert;
        /// <summary>
        /// Lists one branch's calendars ordered by the first selected column,
        /// idCalendarioClasificacion, so the newest identifiers come first.
        /// </summary>
        private StringBuilder selectListadoCalendario;
        private StringBuilder update;
        private StringBuilder selectUltimaClasificacion;
        /// <summary>
        /// Asks the database function for the next identifier for a branch; its first argument is a
        /// fixed literal and only the branch varies.
        /// </summary>
        private StringBuilder selectSecuenciaIdentificador;
        /// <summary>
        /// Name of the stored procedure that procesarInformacion runs with the six
        /// underscore-prefixed input parameters.
        /// </summary>
        private StringBuilder procedimientoProcesoClasificacionProducto;
        
        private StringBuilder actualizarPorcentajeClasificacion;
		/// <summary>
		/// Builds each statement once with the table names from Tablas; only the placeholder values
		/// change between calls.
		/// </summary>
		public RepositorioCalendarioClasificacion() {
			insert  = new StringBuilder(string.Format("insert into {0} " +
                                                    "(idCalendarioClasificacion,fechaInicial,fechaFinal,fechaEjecucion,maquina,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,idSucursal) " +
                                                    "values "+
                                                    "(@idCalendarioClasificacion,@fechaInicial,@fechaFinal,@fechaEjecucion,@maquina,@fechaCreacion,@usuarioCreacion,@fechaModificacion,@usuarioModificacion,@idSucursal)",Common.Objetos.Tablas.CALENDARIO_CLASIFICACION));
            selectListadoCalendario = new StringBuilder(string.Format("select idCalendarioClasificacion,fechaInicial,fechaFinal,fechaEjecucion,maquina,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,idSucursal " +
                                                                    "from {0} where idSucursal=@idSucursal order by 1 desc", Common.Objetos.Tablas.CALENDARIO_CLASIFICACION));
            update = new StringBuilder(string.Format("update {0} set estatus=0 where clave=@clave and idSucursal=@idSucursal and estatus=1", Common.Objetos.Tablas.CALENDARIO_CLASIFICACION));
            selectUltimaClasificacion = new StringBuilder(string.Format("select idCalendarioClasificacion,fechaInicial,fechaFinal,fechaEjecucion,maquina,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,idSucursal " +
                                                                    "from {0} where idSucursal=@idSucursal order by 1 desc limit 1", Common.Objetos.Tablas.CALENDARIO_CLASIFICACION));
            selectSecuenciaIdentificador = new StringBuilder("select obtenerSecuencia('20',@idSucursal) as idCalendarioClasificacion");
            procedimientoProcesoClasificacionProducto = new StringBuilder("accionesClasificacionProductos");
            actualizarPorcentajeClasificacion = new StringBuilder(string.Format("update {0} set clasificacion=@clasificacion, sumaPorcentaje=@sumaPorcentaje where idProductoClasificacion=@idProductoClasificacion;", Common.Objetos.Tablas.PRODUCTO_CLASIFICACION));
        }
        
        /// <summary>
        /// Runs the classification stored procedure for the calendar's option, identifier, date
        /// range, branch and percentage. An empty result becomes null, and a non-empty table is
        /// returned as is.
        /// </summary>
        public DataTable procesarInformacion(CalendarioClasificacion calendarioClasificacion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            // The option is passed as its integer value, and the two dates go in as yyyy-MM-dd
            // strings rather than DateTime values.
            parameters.Add(new MySqlParameter("_opcion", (int)calendarioClasificacion.opcion) { Direction = ParameterDirection.Input });
            parameters.Add(new MySqlParameter("_idCalendarioClasificacion", calendarioClasificacion.idCalendarioClasificacion) { Direction = ParameterDirection.Input });
            parameters.Add(new MySqlParameter("_fechaInicial", calendarioClasificacion.fechaInicial.ToString("yyyy-MM-dd")) { Direction = ParameterDirection.Input });
            parameters.Add(new MySqlParameter("_fechaFinal", calendarioClasificacion.fechaFinal.ToString("yyyy-MM-dd")) { Direction = ParameterDirection.Input });
            parameters.Add(new MySqlParameter("_idSucursal", calendarioClasificacion.idSucursal) { Direction = ParameterDirection.Input });
            parameters.Add(new MySqlParameter("_porcentaje", calendarioClasificacion.porcentaje) { Direction = ParameterDirection.Input });
            DataTable dt = ExecuteProcedure(procedimientoProcesoClasificacionProducto.ToString(), tipoConexion);
            // A table with zero rows is turned into null, so callers only test for null; a null
            // table from the procedure call also reaches the caller as null.
            if (dt != null && dt.Rows.Count == 0)
            {
                return null;
            }
            else
                return dt;
        }
        /// <summary>
        /// Inserts a calendar in two steps: it fetches the next identifier for the logged-in
        /// branch, then inserts the row with that identifier. It returns -1 when no identifier
        /// comes back, the new identifier when the insert affects at least one row, and 0
        /// otherwise.
        /// </summary>
        public long entityAdd(CalendarioClasificacion calendarioClasificacion, TipoConexion tipoConexion)
        {
            long x = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            // The sequence is requested for the session's current branch, while the insert below
            // uses the entity's own idSucursal.
            DataTable dt = ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), tipoConexion);
            if (dt == null || dt.Rows.Count == 0)
            {
                return -1;
            }
            else
            {
                DataRow row = dt.Rows[0];
                // The fetched identifier is written back into the caller's entity before the
                // insert runs, so the entity carries it even when the insert returns 0.
                calendarioClasificacion.idCalendarioClasificacion = int.Parse(row["idCalendarioClasificacion"].ToString());
                // The same list is reused, so it is cleared first; without this, @idSucursal from
                // the sequence query would be bound a second time next to the insert values.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idCalendarioClasificacion", calendarioClasificacion.idCalendarioClasificacion));
                parameters.Add(new MySqlParameter("@fechaInicial", calendarioClasificacion.fechaInicial));
                parameters.Add(new MySqlParameter("@fechaFinal", calendarioClasificacion.fechaFinal));
                parameters.Add(new MySqlParameter("@fechaEjecucion", calendarioClasificacion.fechaEjecucion));
                parameters.Add(new MySqlParameter("@maquina", calendarioClasificacion.maquina));
                parameters.Add(new MySqlParameter("@fechaCreacion", calendarioClasificacion.fechaCreacion));
                parameters.Add(new MySqlParameter("@usuarioCreacion", calendarioClasificacion.usuarioCreacion));
                parameters.Add(new MySqlParameter("@fechaModificacion", calendarioClasificacion.fechaModificacion));
                parameters.Add(new MySqlParameter("@usuarioModificacion", calendarioClasificacion.usuarioModificacion));
                parameters.Add(new MySqlParameter("@idSucursal", calendarioClasificacion.idSucursal));
                x = ExecuteNonQuery(insert.ToString(), tipoConexion, "");
                if (x > 0)
                {
                    return calendarioClasificacion.idCalendarioClasificacion;
                }
                else
                    return 0;
            }
        }
        
        /// <summary>
        /// Returns the current branch's calendars for a selection list. A placeholder entry with
        /// identifier -1 always comes first, so the list is never empty even when the query finds
        /// no rows.
        /// </summary>
        public IEnumerable<CalendarioClasificacion> entityList()
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            List<CalendarioClasificacion> calendarioClasificacion = new List<Common.Entities.CalendarioClasificacion>();
            DataTable dt = ExecuteReaderParameters(selectListadoCalendario.ToString(), TipoConexion.MYSQL);
            // The placeholder is added before the rows, so real calendars follow it in descending
            // identifier order.
            calendarioClasificacion.Add(new Common.Entities.CalendarioClasificacion { idCalendarioClasificacion = -1, textoClasificacion = "SELECCIONAR CLASIFICACION"});
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow r in dt.Rows)
                {
                    calendarioClasificacion.Add(new Common.Entities.CalendarioClasificacion 
                                                    { idCalendarioClasificacion = int.Parse(r["idCalendarioClasificacion"].ToString()),
                                                      fechaInicial = Convert.ToDateTime(r["fechaInicial"].ToString()),
                                                      fechaFinal = Convert.ToDateTime(r["fechaFinal"].ToString()),
                                                      fechaEjecucion = Convert.ToDateTime(r["fechaEjecucion"].ToString()),
                                                      maquina = r["maquina"].ToString(),
                                                      fechaCreacion = Convert.ToDateTime(r["fechaCreacion"].ToString()),
                                                      usuarioCreacion = r["usuarioCreacion"].ToString(),
                                                      fechaModificacion = Convert.ToDateTime(r["fechaModificacion"].ToString()),
                                                      usuarioModificacion = r["usuarioModificacion"].ToString(),
                                                      textoClasificacion = string.Format("[{0:000}] - [{1} - {2}]", int.Parse(r["idCalendarioClasificacion"].ToString()), Convert.ToDateTime(r["fechaInicial"].ToString()).ToShortDateString(), Convert.ToDateTime(r["fechaFinal"].ToString()).ToShortDateString())
                    });
                }
            }
            return calendarioClasificacion;
        }
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotImplementedException();
        }
        public long entityUpdate(CalendarioClasificacion entity, TipoConexion tipoConexion)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Reads the current branch's calendar with the highest identifier, using the descending
        /// order with limit 1. It returns null when the branch has none; idSucursal and
        /// textoClasificacion are not filled on the result.
        /// </summary>
        public CalendarioClasificacion obtenerUltimaClasificacion(TipoConexion tipoConexion)
        {
            CalendarioClasificacion calendario = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            DataTable dt = ExecuteReaderParameters(selectUltimaClasificacion.ToString(), tipoConexion);
            if (dt.Rows.Count > 0)
            {
                calendario = new CalendarioClasificacion();
                DataRow row = dt.Rows[0];
                calendario.idCalendarioClasificacion = int.Parse(row["idCalendarioClasificacion"].ToString());
                calendario.fechaInicial = Convert.ToDateTime(row["fechaInicial"].ToString());
                calendario.fechaFinal = Convert.ToDateTime(row["fechaFinal"].ToString());
                calendario.fechaEjecucion = Convert.ToDateTime(row["fechaEjecucion"].ToString());
                calendario.maquina = row["maquina"].ToString();
                calendario.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                calendario.usuarioCreacion = row["usuarioCreacion"].ToString();
                calendario.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                calendario.usuarioModificacion = row["usuarioModificacion"].ToString();
            }
            return calendario;
        }

        /// <summary>
        /// Binds the percentage sum, classification, product-classification identifier, product and
        /// branch, then runs the update text from ConsultaClasificacion and returns the count that
        /// ExecuteNonQuery reports.
        /// </summary>
        public long actualizarClasificacionPorcentaje(double sumaPorcentaje, int idProductoClasificacion,string clasificacion, long idProducto, long idSucursal, TipoConexion tipoConexion)
        {
            long x = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@sumaPorcentaje", sumaPorcentaje));
            parameters.Add(new MySqlParameter("@idProductoClasificacion", idProductoClasificacion));
            parameters.Add(new MySqlParameter("@clasificacion", clasificacion));
            parameters.Add(new MySqlParameter("@idProducto", idProducto));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            x = ExecuteNonQuery(new Common.Querys.ConsultaClasificacion().actualizarClasificacionPorcentaje().ToString(), tipoConexion, "");
            return x;
        }

        /// <summary>
        /// Saves a purchase calendar entry only if the validation query finds no matching row: any
        /// row returned gives -1. Otherwise it returns the count from the insert.
        /// </summary>
        public int guardarCalendarioCompras(CalendarioCompras calendarioCompras, TipoConexion tipoConexion)
        {
            int guardar = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCalendarioCompras", calendarioCompras.idCalendarioCompras));
            parameters.Add(new MySqlParameter("@fechaCompra", calendarioCompras.fechaCompra.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@idProveedor", calendarioCompras.proveedor.idProveedor));
            parameters.Add(new MySqlParameter("@usuarioCreacion", calendarioCompras.usuarioCreacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", calendarioCompras.usuarioModificacion));
            // The validation query and the insert share the parameter list built above, so both
            // see the same date, supplier and user values.
            DataTable dt = ExecuteReaderParameters(new ConsultaClasificacion().validacionFechaProveedor().ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                return -1;
            }
            else
            {
                // The insert text is built with the entry's idCalendarioCompras as an argument, on
                // top of the bound parameters.
                guardar = ExecuteNonQuery(new ConsultaClasificacion().agregarCalendarioCompras(calendarioCompras.idCalendarioCompras).ToString(), tipoConexion, "");
                return guardar;
            }
        }
        /// <summary>
        /// Lists purchase calendar entries, building the query from a zero identifier and the
        /// purchase date. It returns null rather than an empty list when nothing matches.
        /// </summary>
        public List<CalendarioCompras> listaCalendarioCompras(CalendarioCompras calendarioCompras, TipoConexion tipoConexion)
        {
            List<CalendarioCompras> listaCompras = null;
            // ExecuteReader is given no parameter list here; the values are passed into the query
            // builder instead.
            DataTable dt = ExecuteReader(new ConsultaClasificacion().listaCalendarioCompras(0, calendarioCompras.fechaCompra.ToString("yyy-MM-dd")).ToString(), tipoConexion);
            if(dt != null && dt.Rows.Count > 0)
            {
                listaCompras = new List<CalendarioCompras>();
                foreach(DataRow r in dt.Rows)
                {
                    // The supplier identifier is stored twice, parsed as a long inside Proveedor
                    // and kept as the raw string in idProveedor.
                    listaCompras.Add(new CalendarioCompras
                    {
                        idCalendarioCompras = int.Parse(r["idCalendarioCompras"].ToString()),
                        fechaCompra = Convert.ToDateTime(r["fechaCompra"].ToString()),
                        proveedor = new Proveedor { idProveedor = long.Parse(r["idProveedor"].ToString())},
                        idProveedor = r["idProveedor"].ToString(),
                        nombreProveedor = r["nombreProveedor"].ToString(),
                        usuarioCreacion = r["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(r["fechaCreacion"].ToString()),
                        usuarioModificacion = r["usuarioModificacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(r["fechaModificacion"].ToString()),
                        dia = Convert.ToDateTime(r["fechaCompra"].ToString()).ToString("dddd").ToUpper()
                    });
                }
            }
            return listaCompras;
        }
        /// <summary>
        /// Returns the supplier purchase data for one date, passed as a yyyy-MM-dd string. A
        /// non-null table is named "proveedorCompras" so it can be told apart by name when used
        /// with other tables.
        /// </summary>
        public DataTable proveedorCompras(CalendarioCompras calendarioCompras, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@fechaCompra",  calendarioCompras.fechaCompra.ToString("yyyy-MM-dd")));
            DataTable dtProvedororCompra = ExecuteReaderParameters(new ConsultaClasificacion().proveedorCompras().ToString(), tipoConexion);
            if (dtProvedororCompra != null)
            {
                dtProvedororCompra.TableName = "proveedorCompras";
            }
            return dtProvedororCompra;
        }
        /// <summary>
        /// Loads a single purchase calendar entry by identifier, passing null for the date to the
        /// shared list query. It maps the first row only and returns null when there are no rows.
        /// </summary>
        public CalendarioCompras obtenerCalendarioCompras(CalendarioCompras calendarioCompras, TipoConexion tipoConexion)
        {
            CalendarioCompras calendarioCom = null;
            DataTable dt = ExecuteReader(new ConsultaClasificacion().listaCalendarioCompras(calendarioCompras.idCalendarioCompras, null).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow r = dt.Rows[0];
                calendarioCom = new CalendarioCompras
                {
                    idCalendarioCompras = int.Parse(r["idCalendarioCompras"].ToString()),
                    fechaCompra = Convert.ToDateTime(r["fechaCompra"].ToString()),
                    proveedor = new Proveedor { idProveedor = long.Parse(r["idProveedor"].ToString()) },
                    idProveedor = r["idProveedor"].ToString(),
                    nombreProveedor = r["nombreProveedor"].ToString(),
                    usuarioCreacion = r["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(r["fechaCreacion"].ToString()),
                    usuarioModificacion = r["usuarioModificacion"].ToString(),
                    fechaModificacion = Convert.ToDateTime(r["fechaModificacion"].ToString()),
                    dia = Convert.ToDateTime(r["fechaCompra"].ToString()).ToString("dddd").ToUpper()
                };
            }
            return calendarioCom;
        }
        /// <summary>
        /// Deletes by idCalendarioCompras alone and returns the count from ExecuteNonQuery.
        /// </summary>
        public int eliminarCalendarioCompras(CalendarioCompras calendarioCompras, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCalendarioCompras", calendarioCompras.idCalendarioCompras));
            return ExecuteNonQuery(new ConsultaClasificacion().eliminarCalendarioCompras().ToString(), tipoConexion, "");
        }
    }

}
