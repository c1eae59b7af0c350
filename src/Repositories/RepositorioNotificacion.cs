/*
 * Stores and reads branch notifications and cancellation requests in MySQL through the query
 * helpers inherited from RepositorioMaestro. The SQL text for both tables is built once in the
 * constructor, with table names taken from Tablas, and every method reuses it. Each method that
 * binds values first replaces the inherited parameters list and then calls ExecuteReaderParameters
 * or ExecuteNonQuery. Those helpers receive only the SQL text and the connection, so that list is
 * state shared by all calls on one instance. Notification reads always go to the Matriz
 * connection, while notification writes and all cancellation-request calls use the connection the
 * caller passes.
 */
using Common;
using Common.Entities;
using Common.Objetos;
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
    /// Serves both the notification-specific contract and the generic CRUD contract for
    /// Notificacion, but deleting a notification is not supported.
    /// </summary>
    public class RepositorioNotificacion:RepositorioMaestro,IRepositorioNotificacion,IRepositorioGenerico<Notificacion>
    {
        /// <summary>
        /// Each builder holds one fixed SQL statement. Methods only call ToString on them, and any
        /// edits (the type filter) are made to that string copy, so the templates stay unchanged
        /// between calls.
        /// </summary>
        private StringBuilder insert;
        private StringBuilder select;
        private StringBuilder update;
        private StringBuilder selectObtenerId;
        private StringBuilder accionAgregarQuitarArea;
        private StringBuilder insertSolicitud;
        private StringBuilder actualizarSolicitud;
        private StringBuilder selectSolicitudes;
        private StringBuilder selectSolicitud;
        public RepositorioNotificacion()
        {
            insert = new StringBuilder(String.Format("insert into {0} " +
                "(idNotificacion,tipo,mensaje,idSucursalOrigen,idSucursalDestino,estatus,comentarioEstatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,inicioVigencia,finVigencia) " +
                " values (@idNotificacion,@tipo,@mensaje,@idSucursalOrigen,@idSucursalDestino,@estatus,@comentarioEstatus,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion,@inicioVigencia,@finVigencia)", Tablas.NOTIFICACION));
                
            // The @tipos token is not bound as a parameter: the read methods overwrite it in the
            // text before executing. BETWEEN is inclusive, so a notification still matches on the
            // exact day its validity starts or ends.
            select = new StringBuilder(String.Format("select idNotificacion,tipo,mensaje,idSucursalOrigen,idSucursalDestino,estatus,comentarioEstatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,inicioVigencia,finVigencia " +
                "from {0} where tipo in (@tipos) and @fechaActual between inicioVigencia and finVigencia", Tablas.NOTIFICACION));
            update = new StringBuilder(String.Format("update {0} set estatus=@estatus,comentarioEstatus=@comentarioEstatus,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion" +
                " where idNotificacion=@idNotificacion", Tablas.NOTIFICACION));
            // Builds the new id on the server as the model code followed by 16 digits of the
            // current time: 14 digits of year through seconds plus the first 2 digits of the
            // microsecond field, which are hundredths of a second.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idNotificacion");
            insertSolicitud = new StringBuilder(String.Format("insert into {0} (personaAvisada,elemento,idElemento,consecutivo,idSucursal,fechaCreacion,usuarioCreacion,motivo,estatus,usuarioModificacion,fechaModificacion) " +
                "values (@personaAvisada,@elemento, @idElemento, @consecutivo, @idSucursal, @fechaCreacion, @usuarioCreacion, @motivo, @estatus, @usuarioModificacion, @fechaModificacion)", Tablas.SOLICITUD_CANCELACION));
            actualizarSolicitud= new StringBuilder(String.Format("update {0} set motivo=@motivo,estatus=@estatus,usuarioModificacion=@usuarioModificacion,fechaModificacion=@fechaModificacion where idSolicitudCancelacion=@idSolicitudCancelacion",Tablas.SOLICITUD_CANCELACION));
            // The literal estatus=0 filter means only requests whose status column is 0 are
            // listed, with no parameters to bind.
            selectSolicitudes = new StringBuilder(String.Format("select idSolicitudCancelacion,personaAvisada,elemento,idElemento,consecutivo,idSucursal,fechaCreacion,usuarioCreacion,motivo,estatus,usuarioModificacion,fechaModificacion " +
                "from {0} where estatus=0", Tablas.SOLICITUD_CANCELACION));
            selectSolicitud = new StringBuilder(String.Format("select idSolicitudCancelacion,personaAvisada,elemento,idElemento,consecutivo,idSucursal,fechaCreacion,usuarioCreacion,motivo,estatus,usuarioModificacion,fechaModificacion " +
                "from {0} where idElemento=@idElemento and elemento=@elemento and estatus=0", Tablas.SOLICITUD_CANCELACION));
        }
       
        /// <summary>
        /// Inserts a notification and returns its id, or 0 when no row was written or no id could
        /// be generated.
        /// </summary>
        public long entityAdd(Notificacion notificacion, TipoConexion tipoConexion)
        {
            long id = 0;
            parameters = new List<MySqlParameter>();

            // A new id is generated only for an unset id on the Matriz connection. Otherwise the
            // given id is inserted unchanged, so an id of 0 on another connection is inserted as
            // 0.
            if (notificacion.idNotificacion == 0 && tipoConexion == TipoConexion.Matriz)
            {
                //obtención del id
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", notificacion.CODIGO_MODELO));
                DataTable dataTableConsecutivo = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                // If the id query yields nothing, the method returns 0 before attempting the
                // insert.
                if (dataTableConsecutivo == null || dataTableConsecutivo.Rows.Count == 0) { return id; }
                DataRow row = dataTableConsecutivo.Rows[0];
                // Writes the generated id back onto the caller's object. long.Parse throws if the
                // model code plus 16 digits is not numeric or exceeds the long range, since a long
                // holds at most 19 digits.
                notificacion.idNotificacion = long.Parse(row["idNotificacion"].ToString());

            }
            // Drops @CODIGO_MODELO so that only the insert's own parameters are bound.
            parameters.Clear();

            parameters.Add(new MySqlParameter("@idNotificacion", notificacion.idNotificacion));
            parameters.Add(new MySqlParameter("@tipo", notificacion.tipo));
            parameters.Add(new MySqlParameter("@mensaje", notificacion.mensaje));
            parameters.Add(new MySqlParameter("@idSucursalOrigen", notificacion.sucursalOrigen.idSucursal));
            parameters.Add(new MySqlParameter("@idSucursalDestino", notificacion.sucursalDestino.idSucursal));
            parameters.Add(new MySqlParameter("@estatus", notificacion.estatus));
            parameters.Add(new MySqlParameter("@comentarioEstatus", notificacion.comentarioEstatus));
            parameters.Add(new MySqlParameter("@usuarioCreacion", notificacion.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", notificacion.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", notificacion.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", notificacion.usuarioModificacion));
            parameters.Add(new MySqlParameter("@inicioVigencia", notificacion.inicioVigencia));
            parameters.Add(new MySqlParameter("@finVigencia", notificacion.finVigencia));
            int registrosAfectados = ExecuteNonQuery(insert.ToString(), tipoConexion);

            // The id is reported only when the insert affected at least one row. A zero count
            // yields 0, even if an id was already generated and written onto the object.
            if (registrosAfectados > 0)
            {
                id = notificacion.idNotificacion;
            }

            return id;
        }

       

        /// <summary>
        /// Returns the notifications of every defined TipoNotificacion whose validity window
        /// contains today's date, read from Matriz.
        /// </summary>
        public IEnumerable<Notificacion> entityList()
        {
            List<Notificacion> notificaciones = new List<Notificacion>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@fechaActual", DateTime.Now.ToString("yyyy-MM-dd")));
            // Inlines every enum value as an integer literal. For example, with enum values 1, 2
            // and 3 the filter becomes "tipo in (1,2,3)". Only @fechaActual is then bound.
            DataTable dataTable = ExecuteReaderParameters(select.ToString().Replace("@tipos", string.Join(",", Enum.GetValues(typeof(TipoNotificacion)).Cast<int>())), TipoConexion.Matriz);
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    // Only the id, type, message, origin and destination branch ids, status and
                    // validity dates are copied. The comment and audit columns are selected but
                    // left unset on the result.
                    notificaciones.Add(new Notificacion
                    {
                        idNotificacion=long.Parse(row["idNotificacion"].ToString()),
                        tipo=(TipoNotificacion)int.Parse(row["tipo"].ToString()),
                        mensaje=row["mensaje"].ToString(),
                        sucursalOrigen=new Sucursal { idSucursal=long.Parse(row["idSucursalOrigen"].ToString())},
                        sucursalDestino=new Sucursal { idSucursal=long.Parse(row["idSucursalDestino"].ToString())},
                        estatus=(EstatusNotificacion)int.Parse(row["estatus"].ToString()),
                        inicioVigencia= Convert.ToDateTime( row["inicioVigencia"].ToString()),
                        finVigencia= Convert.ToDateTime(row["finVigencia"].ToString()),
                    });
                }
            }
            return notificaciones;
        }

        /// <summary>
        /// Inserts a cancellation request from the given object and returns the affected-row count.
        /// The column list names no idSolicitudCancelacion, so the caller gets no id back from this
        /// call.
        /// </summary>
        public int guardarSolicitudCancelacion(SolicitudCancelacion solicitudCancelacion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@personaAvisada", solicitudCancelacion.personaAvisada));
            parameters.Add(new MySqlParameter("@elemento", (int)solicitudCancelacion.elemento));
            parameters.Add(new MySqlParameter("@idElemento", solicitudCancelacion.idElemento));
            parameters.Add(new MySqlParameter("@consecutivo", solicitudCancelacion.consecutivo));
            parameters.Add(new MySqlParameter("@idSucursal", solicitudCancelacion.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@fechaCreacion", solicitudCancelacion.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", solicitudCancelacion.usuarioCreacion));
            parameters.Add(new MySqlParameter("@motivo", solicitudCancelacion.motivo));
            parameters.Add(new MySqlParameter("@estatus",solicitudCancelacion.estatus));
            parameters.Add(new MySqlParameter("@usuarioModificacion", solicitudCancelacion.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", solicitudCancelacion.fechaModificacion));


            return ExecuteNonQuery(insertSolicitud.ToString(), tipoConexion);

           
        }

        /// <summary>
        /// Updates the reason, status and modifying user of the request identified by
        /// idSolicitudCancelacion. It returns the affected-row count, which is 0 when no row has
        /// that id.
        /// </summary>
        public int actualizarSolicitudCancelacion(SolicitudCancelacion solicitudCancelacion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSolicitudCancelacion", solicitudCancelacion.idSolicitudCancelacion));
            parameters.Add(new MySqlParameter("@motivo", solicitudCancelacion.motivo));
            parameters.Add(new MySqlParameter("@estatus", (int)solicitudCancelacion.estatus));
            parameters.Add(new MySqlParameter("@usuarioModificacion", solicitudCancelacion.usuarioModificacion));
            // The modification time comes from the local clock at call time, so the object's own
            // fechaModificacion is ignored here.
            parameters.Add(new MySqlParameter("@fechaModificacion", System.DateTime.Now));

           return  ExecuteNonQuery(actualizarSolicitud.ToString(), tipoConexion);
        }

        /// <summary>
        /// Lists every cancellation request whose status is 0, mapping every selected column onto a
        /// new SolicitudCancelacion.
        /// </summary>
        public List<SolicitudCancelacion> listaSolicitudesCancelacion(TipoConexion tipoConexion)
        {
            List<SolicitudCancelacion> solicitudesCancelacion = null;
            // Uses the parameterless reader because the statement binds nothing.
            DataTable dataTable = base.ExecuteReader(selectSolicitudes.ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count>0)
            {
                solicitudesCancelacion = new List<SolicitudCancelacion>();
                foreach (DataRow row in dataTable.Rows)
                {
                    SolicitudCancelacion solicitudCancelacion = new SolicitudCancelacion();
                    solicitudCancelacion.idSolicitudCancelacion = int.Parse(row["idSolicitudCancelacion"].ToString());
                    solicitudCancelacion.personaAvisada = row["personaAvisada"].ToString();
                    solicitudCancelacion.elemento = (Elemento)int.Parse(row["elemento"].ToString());
                    solicitudCancelacion.idElemento = long.Parse(row["idElemento"].ToString());
                    solicitudCancelacion.consecutivo = int.Parse(row["consecutivo"].ToString());
                    solicitudCancelacion.sucursal = new Sucursal { idSucursal = long.Parse(row["idSucursal"].ToString()) };
                    solicitudCancelacion.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                    solicitudCancelacion.usuarioCreacion = row["usuarioCreacion"].ToString();
                    solicitudCancelacion.motivo = row["motivo"].ToString();
                    solicitudCancelacion.estatus =(EstatusSolicitudCancelacion) int.Parse(row["estatus"].ToString());
                    solicitudCancelacion.usuarioModificacion = row["usuarioModificacion"].ToString();
                    solicitudCancelacion.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                    solicitudesCancelacion.Add(solicitudCancelacion);
                }
            }
            // Returns null rather than an empty list when nothing is found, so callers must check
            // for null before iterating.
            return solicitudesCancelacion;
        }

        /// <summary>
        /// Returns the Matriz notifications whose type is in the given list and whose validity
        /// window contains the given date. Rows are numbered in consecutivo.
        /// </summary>
        public IEnumerable<Notificacion> notificaciones(DateTime fechaActual, List<TipoNotificacion> tipos)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@fechaActual", fechaActual.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@tipos", string.Join(",", tipos.Select(x => (int)x).ToList())));
            List<string> nombresTipos = new List<string>();
            // Each type becomes its own placeholder because one parameter holding "1,2" would
            // compare as a single string value, not as a list. For example, two types produce
            // @tipo0 and @tipo1, each bound to the enum's integer value.
            for (int i = 0; i < tipos.Count; i++)
            {
                nombresTipos.Add("@tipo" + i);
                parameters.Add(new MySqlParameter("@tipo" + i, (int)tipos[i]));
            }
            // The text is rewritten only when there are types. With an empty list the text keeps
            // @tipos, which is bound to the parameter holding the empty joined string.
            string consulta = nombresTipos.Count > 0 ? select.ToString().Replace("@tipos", string.Join(",", nombresTipos)) : select.ToString();
            List<Notificacion> notificaciones = new List<Notificacion>();
            DataTable dataTable = ExecuteReaderParameters(consulta,TipoConexion.Matriz);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                int cont = 0;
                foreach (DataRow row in dataTable.Rows)
                {
                    // consecutivo is the 1-based position of the row in the result, so the third
                    // row read gets 3. Because the query has no ORDER BY, that order is whatever
                    // the server returns.
                    cont++;
                    notificaciones.Add(new Notificacion
                    {
                        idNotificacion = long.Parse(row["idNotificacion"].ToString()),
                        tipo = (TipoNotificacion)int.Parse(row["tipo"].ToString()),
                        mensaje = row["mensaje"].ToString(),
                        sucursalOrigen = new Sucursal { idSucursal = long.Parse(row["idSucursalOrigen"].ToString()) },
                        sucursalDestino = new Sucursal { idSucursal = long.Parse(row["idSucursalDestino"].ToString()) },
                        estatus = (EstatusNotificacion)int.Parse(row["estatus"].ToString()),
                        inicioVigencia = Convert.ToDateTime(row["inicioVigencia"].ToString()),
                        finVigencia = Convert.ToDateTime(row["finVigencia"].ToString()),
                        consecutivo=cont
                    });
                }
            }
            return notificaciones;
        }

        /// <summary>
        /// Looks up the status-0 cancellation request for one element kind and id, returning null
        /// when there is none.
        /// </summary>
        public SolicitudCancelacion obtenerSolicitudCancelacion(Elemento elemento, long idElemento, TipoConexion tipoConexion)
        {
            SolicitudCancelacion solicitudCancelacion = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@elemento", (int)elemento));
            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            DataTable dataTable = ExecuteReaderParameters(selectSolicitud.ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {

                // Only the first row is mapped. If several status-0 requests exist for the same
                // element, which one is returned is not fixed, since the query has no ORDER BY.
                DataRow row = dataTable.Rows[0];

                solicitudCancelacion = new SolicitudCancelacion();
                solicitudCancelacion.idSolicitudCancelacion = int.Parse(row["idSolicitudCancelacion"].ToString());
                solicitudCancelacion.personaAvisada = row["personaAvisada"].ToString();
                solicitudCancelacion.elemento = (Elemento)int.Parse(row["elemento"].ToString());
                solicitudCancelacion.idElemento = long.Parse(row["idElemento"].ToString());
                solicitudCancelacion.consecutivo = int.Parse(row["consecutivo"].ToString());
                solicitudCancelacion.sucursal = new Sucursal { idSucursal = long.Parse(row["idSucursal"].ToString()) };
                solicitudCancelacion.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                solicitudCancelacion.usuarioCreacion = row["usuarioCreacion"].ToString();
                solicitudCancelacion.motivo = row["motivo"].ToString();
                solicitudCancelacion.estatus = (EstatusSolicitudCancelacion)int.Parse(row["estatus"].ToString());
                solicitudCancelacion.usuarioModificacion = row["usuarioModificacion"].ToString();
                solicitudCancelacion.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());

            }
            return solicitudCancelacion;
        }

        /// <summary>
        /// Notifications cannot be deleted through this repository, and any call throws
        /// NotSupportedException.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Changes only the status, status comment, modification time and modifying user of the
        /// notification with the given id. The message, branches and validity window stay as
        /// inserted.
        /// </summary>
        public long entityUpdate(Notificacion notificacion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idNotificacion", notificacion.idNotificacion));
            parameters.Add(new MySqlParameter("@estatus", notificacion.estatus));
            parameters.Add(new MySqlParameter("@comentarioEstatus", notificacion.comentarioEstatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", notificacion.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", notificacion.usuarioModificacion));
            // The affected-row count is widened to long to fit the generic interface, so the
            // result is a count, not an id: 0 means no notification had that id.
            return ExecuteNonQuery(update.ToString(), tipoConexion);
        }
    }
}
