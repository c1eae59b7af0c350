/*
 * Reads and writes QR access records and builds one merged notification list for a user. Every
 * method first fills the inherited parameters list and then calls ExecuteReaderParameters or
 * ExecuteNonQuery from the base class, with SQL text produced by ConsultaAccesoQr. Because the
 * list is replaced before each call, calls on one instance must not overlap. Remission queries go
 * to the remote connection, while transfer and workshop queries go to the local one. Each generic
 * member of the repository contract throws NotSupportedException.
 */
using Common.Entities;
using Common.Querys;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DataAccess.Repositories
{
    public class RepositorioAccesoQr : RepositorioMaestro, IRepositorioAccesoQr
    {
        public RepositorioAccesoQr()
        {
        }

        /// <summary>
        /// Runs the validation query on the remote connection, passing all seven fields of the
        /// given record, and maps only the first returned row. Returns null when there are no rows.
        /// idSucursal is not read from the row, so the result keeps it at 0 whatever the input
        /// held.
        /// </summary>
        public AccesoQr validacion(AccesoQr accesoQr)
        {
            AccesoQr accesoQrResult = null;

            // parameters is a base-class field that the query helpers read. It is replaced here so
            // that values from an earlier call on this instance do not reach this query.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", accesoQr.idRemision));
            parameters.Add(new MySqlParameter("@consecutivo", accesoQr.consecutivo));
            parameters.Add(new MySqlParameter("@numeroViaje", accesoQr.numeroViaje));
            parameters.Add(new MySqlParameter("@idSucursal", accesoQr.idSucursal));
            parameters.Add(new MySqlParameter("@usuarioCreacion", accesoQr.usuarioCreacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion",accesoQr.usuarioModificacion));
            parameters.Add(new MySqlParameter("@estatus",accesoQr.estatus));

            DataTable dtr = ExecuteReaderParameters(new ConsultaAccesoQr().validacion().ToString(), TipoConexion.REMOTO);
            if (dtr != null && dtr.Rows.Count > 0)
            {                
                DataRow r = dtr.Rows[0];

                // Every column is parsed through its string form, so a NULL or non-numeric value
                // in a numeric or date column throws instead of yielding a default. estatus is
                // cast from its integer to EstatusQr with no range check.
                accesoQrResult = new AccesoQr {
                    idAccesoQr = int.Parse(r["idAccesoQr"].ToString()),
                    idRemision = long.Parse(r["idRemision"].ToString()),
                    consecutivo = int.Parse(r["consecutivo"].ToString()),
                    numeroViaje = int.Parse(r["numeroViaje"].ToString()),
                    usuarioCreacion = r["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(r["fechaCreacion"].ToString()),
                    usuarioModificacion = r["usuarioModificacion"].ToString(),
                    fechaModificacion = Convert.ToDateTime(r["fechaModificacion"].ToString()),
                    estatus = (EstatusQr)int.Parse(r["estatus"].ToString()) 
                };
            }

            return accesoQrResult;
        }

        #region METODOS DIVERSOS
        /// <summary>
        /// Runs the save statement on the remote connection with the same seven parameters as
        /// validacion. It returns the object it was given, unchanged; the affected-row count in i
        /// is not passed back.
        /// </summary>
        public AccesoQr guardar(AccesoQr accesoQr)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", accesoQr.idRemision));
            parameters.Add(new MySqlParameter("@consecutivo", accesoQr.consecutivo));
            parameters.Add(new MySqlParameter("@numeroViaje", accesoQr.numeroViaje));
            parameters.Add(new MySqlParameter("@idSucursal", accesoQr.idSucursal));
            parameters.Add(new MySqlParameter("@usuarioCreacion", accesoQr.usuarioCreacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", accesoQr.usuarioModificacion));
            parameters.Add(new MySqlParameter("@estatus", accesoQr.estatus));

            int i = ExecuteNonQuery(new ConsultaAccesoQr().guardar().ToString(), TipoConexion.REMOTO);

            return accesoQr;
        }

        /// <summary>
        /// Collects notifications from three sources in this order: remissions needing a QR
        /// (remote), transfers to validate (local) and workshop reports (local). The result is null
        /// when all three return no rows. Otherwise the list is created by whichever source first
        /// has rows, and later sources append to it.
        /// </summary>
        public List<AccesoQr> listadoNotificaciones(string usuario, long idSucursal,  List<string> areas)
        {
            // vUsuario is reset to usuario before each section, so an area that changes the user
            // text for one source does not carry over to the next.
            string vUsuario = usuario;
            List<AccesoQr> notificaciones = null;

            // The same two parameters serve all three queries. Only the SQL text changes with
            // vUsuario; @usuarioCreacion keeps the original usuario even when vUsuario is blanked.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@usuarioCreacion", usuario));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            // List.Contains compares strings exactly, so an area must match "LOGISTICA" in case
            // and spelling. A null areas list throws here before any query runs.
            if (areas.Contains("LOGISTICA")) { vUsuario = ""; }
            DataTable rdr = ExecuteReaderParameters(new ConsultaAccesoQr().listadoNotificaciones(vUsuario).ToString(), TipoConexion.REMOTO);
            if (rdr != null && rdr.Rows.Count > 0)
            {
                notificaciones = new List<AccesoQr>();
                foreach (DataRow r in rdr.Rows)
                {
                    notificaciones.Add(new AccesoQr
                    {
                        titulo = "QR Necesario",
                        idAccesoQr = int.Parse(r["idAccesoQr"].ToString()),
                        idRemision = long.Parse(r["idRemision"].ToString()),
                        consecutivo = int.Parse(r["consecutivo"].ToString()),
                        numeroViaje = int.Parse(r["numeroViaje"].ToString()),
                        idSucursal = long.Parse(r["idSucursal"].ToString()),
                        usuarioCreacion = r["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(r["fechaCreacion"].ToString()),
                        usuarioModificacion = r["usuarioModificacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(r["fechaModificacion"].ToString()),
                        estatus = (EstatusQr)int.Parse(r["estatus"].ToString()),
                        cliente = r["cliente"].ToString(),
                        tipo="REMISION",
                        textoVer="👁 Ver remisión",
                        prioridad = Prioridad.PRIORIDAD_3
                    });
                }
            }

            vUsuario = usuario;
            if (areas.Contains("TRANSFERENCIAS")) { vUsuario = ""; }
            // Transfer rows come from the local connection and always get numeroViaje 1 and
            // PRIORIDAD_4, against PRIORIDAD_3 for remission rows.
            rdr = ExecuteReaderParameters(new ConsultaAccesoQr().listadoTransferencias(vUsuario).ToString(), TipoConexion.LOCAL);
            if (rdr != null && rdr.Rows.Count > 0)
            {
                if(notificaciones == null) { notificaciones = new List<AccesoQr>(); }

                foreach (DataRow r in rdr.Rows)
                {
                    notificaciones.Add(new AccesoQr
                    {
                        titulo = "Validar Transferencia",
                        idAccesoQr = long.Parse(r["idAccesoQr"].ToString()),
                        idRemision = long.Parse(r["idRemision"].ToString()),
                        consecutivo = int.Parse(r["consecutivo"].ToString()),
                        numeroViaje = 1,
                        idSucursal = long.Parse(r["idSucursal"].ToString()),
                        usuarioCreacion = r["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(r["fechaCreacion"].ToString()),
                        usuarioModificacion = r["usuarioModificacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(r["fechaModificacion"].ToString()),
                        estatus = (EstatusQr)int.Parse(r["estatus"].ToString()),
                        cliente = r["cliente"].ToString(),
                        tipo = "TRANSFERENCIA",
                        textoVer="👁 Ver remisión",
                        prioridad = Prioridad.PRIORIDAD_4
                    });
                }
            }

            vUsuario = usuario;
            // The TALLER area blanks the user text for the workshop query only, in the same way as
            // the two areas above.
            if (areas.Contains("TALLER")) { vUsuario = ""; }
            rdr = ExecuteReaderParameters(new ConsultaAccesoQr().listadoReportesTaller(vUsuario).ToString(), TipoConexion.LOCAL);
            if (rdr != null && rdr.Rows.Count > 0) {
                if(notificaciones == null) { notificaciones = new List<AccesoQr>(); }

                foreach (DataRow r in rdr.Rows)
                {
                    // Workshop reports start at PRIORIDAD_0 and rise to PRIORIDAD_4 when either
                    // cargado or noOrillado reads exactly "1". For example, cargado "0" with
                    // noOrillado "1" gives PRIORIDAD_4.
                    var prioridad = Prioridad.PRIORIDAD_0;
                    if (r["cargado"].ToString().Equals("1") || r["noOrillado"].ToString().Equals("1")) { prioridad = Prioridad.PRIORIDAD_4; }

                    // The title pads consecutivo to five digits and adds " - SUC" when lugar is
                    // "0", or " - RUT" for any other value. For example, consecutivo 42 with lugar
                    // 0 gives "Reporte 00042 - SUC". In these rows idRemision holds
                    // idReporteLogisticaTaller, usuarioCreacion holds chofer, and cliente is the
                    // client and phone joined with " - ".
                    notificaciones.Add(new AccesoQr
                    {
                        titulo = "Reporte " + int.Parse(r["consecutivo"].ToString()).ToString("00000") + (r["lugar"].ToString().Equals("0")?" - SUC":" - RUT") ,
                        idAccesoQr = long.Parse(r["idAccesoQr"].ToString()),
                        idRemision = long.Parse(r["idReporteLogisticaTaller"].ToString()),
                        consecutivo = int.Parse(r["consecutivo"].ToString()),
                        numeroViaje = 1,
                        idSucursal = long.Parse(r["idSucursal"].ToString()),
                        usuarioCreacion = r["chofer"].ToString(),
                        fechaCreacion = Convert.ToDateTime(r["fechaCreacion"].ToString()),
                        usuarioModificacion = r["usuarioModificacion"].ToString(),
                        fechaModificacion = Convert.ToDateTime(r["fechaModificacion"].ToString()),
                        estatus = (EstatusQr)int.Parse(r["estatus"].ToString()),
                        cliente = String.Format("{0} - {1}", r["cliente"],r["telefono"]),
                        tipo = "TALLER",
                        detalles= r["detalles"].ToString(),
                        textoVer="👁 Generar Orden",
                        urlMaps = r["urlMaps"].ToString(),
                        prioridad = prioridad
                    });
                }
            }

            return notificaciones;
        }
        #region rpc
        /// <summary>
        /// Passes the remission, trip number and modifying user to the remote connection and
        /// returns ExecuteNonQuery's count unchanged.
        /// </summary>
        public int guardarCodigo(long idRemision, int numeroViaje,string usuarioModificacion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));
            parameters.Add(new MySqlParameter("@usuarioModificacion", usuarioModificacion));

            return ExecuteNonQuery(new ConsultaAccesoQr().guardarCodigo().ToString(), TipoConexion.REMOTO);
        }
        /// <summary>
        /// Picks one count query by tipo: "REMISION" uses the remote connection and reads column
        /// cuantosCodigos, while "TRANSFERENCIA" and "TALLER" use the local connection and read
        /// cuantos. Any other tipo, including a different case or null, returns 0 without a query.
        /// The raw usuario goes to every query builder here, with no blanking by area as in
        /// listadoNotificaciones.
        /// </summary>
        public int cuantosCodigosPendientes(string usuario, long idSucursal, string tipo)
        {
            int cantidad = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@usuarioCreacion", usuario));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            if (tipo == "REMISION") {
                DataTable rdr = ExecuteReaderParameters(new ConsultaAccesoQr().cuantosCodigos(usuario).ToString(), TipoConexion.REMOTO);
                if (rdr != null && rdr.Rows.Count > 0)
                {
                    cantidad = int.Parse(rdr.Rows[0]["cuantosCodigos"].ToString());
                }
            }else if (tipo == "TRANSFERENCIA")
            {
                DataTable rdr = ExecuteReaderParameters(new ConsultaAccesoQr().consultarTransferencias(usuario).ToString(), TipoConexion.LOCAL);
                if (rdr != null && rdr.Rows.Count > 0)
                {
                    cantidad = int.Parse(rdr.Rows[0]["cuantos"].ToString());
                }
            }else if (tipo == "TALLER")
            {
                DataTable rdr = ExecuteReaderParameters(new ConsultaAccesoQr().consultarTaller(usuario).ToString(), TipoConexion.LOCAL);
                if (rdr != null && rdr.Rows.Count > 0)
                {
                    cantidad = int.Parse(rdr.Rows[0]["cuantos"].ToString());
                }
            }

            return cantidad;
        }

        public int omitirCodigo(long idAccesoQr, string usuarioModificacion, string tipo)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idAccesoQr", idAccesoQr));
            parameters.Add(new MySqlParameter("@usuarioModificacion", usuarioModificacion));
            // Only "REMISION" switches to the remote connection; any other tipo runs locally. tipo
            // is also passed to omitirCodigo, which builds the statement text.
            TipoConexion conn = TipoConexion.LOCAL;
            if (tipo == "REMISION") {
                conn = TipoConexion.REMOTO;
            }
            
            return ExecuteNonQuery(new ConsultaAccesoQr().omitirCodigo(tipo).ToString(), conn);
        }
        #endregion
        #endregion

        /// <summary>
        /// This and the next three contract members throw NotSupportedException, so only the named
        /// methods above do any work.
        /// </summary>
        public long entityAdd(AccesoQr entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<AccesoQr> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(AccesoQr entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
