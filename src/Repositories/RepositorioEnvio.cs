/*
 * Stores and reads shipment records (envíos) tied to sales notes (remisiones) in MySQL, against
 * either a local or a cloud database chosen per call by TipoConexion. Fixed SQL texts are built
 * once in the constructor, and the longer selects come from ConsultaEnvios and ConsultaRemision.
 * Most methods fill the inherited parameters list and then call the base-class executors, which
 * take only the SQL text and the connection. A shipment moves through a status flow (FlujoPedido),
 * and each status change writes its own date and user columns. Multi-trip deliveries are modelled
 * as extra tipo 0 rows per remision, each with its own numeroViaje, created by replicarEnvioViaje
 * and removed again on cancellation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Common.Cache;
using Common.Catalogs;
using Common.Objetos;
using Common.Entities;
using Common.ValueObjects;
using System.Linq;
using MySql.Data.MySqlClient;
using Common.Querys;


namespace DataAccess.Repositories {
    /// <summary>
    /// Implements the shipment contracts on top of RepositorioMaestro, which supplies the
    /// parameters field and the ExecuteReaderParameters and ExecuteNonQuery helpers. The methods
    /// share that one parameters list. A nested call such as buscarEnvioExistente or
    /// numeroViajesActual assigns a new list, so any parameters the caller queued before the call
    /// are lost. For that reason several methods add their own parameters only after such calls
    /// return. The generic list, remove and update members are not supported and throw.
    /// </summary>
    public class RepositorioEnvio : RepositorioMaestro, Contracts.IRepositorioEnvio, Contracts.IRepositorioGenerico<Envio> {

        #region 'Variables Consulta Remisiones'
        //TANTAS VARIABLES COMO CONSULTAS SE REALICEN
        StringBuilder insertEnvio;
        StringBuilder selectObtenerId;        
        /// <summary>
        /// Not built in the constructor. Each insert method creates it again, because the value
        /// tuples are appended to it, and a reused builder would carry over the rows of the
        /// previous call.
        /// </summary>
        StringBuilder insertProductoEnvio;
        /// <summary>
        /// Adds one to the shipment's print counter in SQL, so the current value never has to be
        /// read first.
        /// </summary>
        StringBuilder updateNumeroImpresionEnvio;
        /// <summary>
        /// Adds one to the remision's print counter and also flags the remision as printed.
        /// </summary>
        StringBuilder updateNumeroImpresionRemision;
        StringBuilder selectEstatusEnvio;
        StringBuilder updateEstatusImpreso;
        StringBuilder updateEstatusCargado;
        StringBuilder updateEstatusEnRuta;
        StringBuilder updateEstatusEntregado;
        StringBuilder updateEstatusCancelado;

        /// <summary>
        /// Read by cambiarEstatusImpreso to decide whether the IMPRESO status may be set.
        /// </summary>
        StringBuilder selectNumeroImpresion;
        StringBuilder selectIdEnvio;

        StringBuilder updateEstatusProceso;
        StringBuilder updateEstatusBloqueo;
        /// <summary>
        /// Lists every shipment row that belongs to one remision. Used by eliminarEnvioExistente.
        /// </summary>
        StringBuilder envioExistentePorRemision;
        StringBuilder eliminarEnvioPorRemision;
        StringBuilder updateEstatusPago;
        StringBuilder updateEstatusPagoFrente;
        /// <summary>
        /// Sets only estatus and the modification stamp. The row stays in place to be removed
        /// later.
        /// </summary>
        StringBuilder updateMarcarPorEliminarEnvioCobro;

        //MANIPULACION DE ESTATUS
        StringBuilder updateEstatusCliente;
        /// <summary>
        /// Writes only estatus. No date or user column is touched when a flow is moved back.
        /// </summary>
        StringBuilder regresarFlujoEnvio;
        StringBuilder eliminarViajesFrente;
        #endregion

        #region 'Constructor'
        //Constructor clase
        public RepositorioEnvio() {
            //Query para generar consecutivo
            selectObtenerId = new StringBuilder(string.Format("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idEnvio"));

            // The insert has 36 columns, one for each placeholder. entityAdd and
            // insertarEnvioValidacion add a parameter for every placeholder under the same name.
            // Columns such as chofer, usuarioImpreso or kmFinal are left out here and are filled
            // later by the status updates.
            insertEnvio = new StringBuilder(string.Format("insert into {0} " +
                "(idEnvio,idRemision,consecutivo,fechaEntrega,idSucursalOrigen,tipo,modoEnvio,total,abono,restante,montosCeros,idSucursalDestino," +
                "envia,comentarios,estatus,numeroImpresion,fechaCargado,fechaEnRuta,fechaEntregado,observacionesSalida,observacionesEntrega,motivoCancelacion,fechaCancelacion,usuarioCancelacion," +
                "usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,fechaProceso,fechaBloqueo,fechaPago,abonoOriginal,faltanteOriginal,montoOriginal,numeroViaje,viajesMultiples) values " +
                "(@idEnvio,@idRemision,@consecutivo,@fechaEntrega,@idSucursalOrigen,@tipo,@modoEnvio,@total,@abono,@restante,@montosCeros,@idSucursalDestino,@envia,@comentarios,@estatus,@numeroImpresion," +
                "@fechaCargado,@fechaEnRuta,@fechaEntregado,@observacionesSalida,@observacionesEntrega,@motivoCancelacion,@fechaCancelacion,@usuarioCancelacion,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion," +
                "@fechaProceso,@fechaBloqueo,@fechaPago,@abonoOriginal,@faltanteOriginal,@montoOriginal,@numeroViaje,@viajesMultiples)", Tablas.ENVIO));

            //===================================================================UPDATES
            updateNumeroImpresionEnvio = new StringBuilder(string.Format("update {0} set numeroImpresion=numeroImpresion+1 where idEnvio=@idEnvio", Tablas.ENVIO));
            // Stores the print time in fechaModificacion as well as in fechaImpreso.
            // obtenerFechaEstatus reads fechaModificacion as the date of the IMPRESO status.
            updateEstatusImpreso = new StringBuilder(string.Format("update {0} set estatus=@estatus, fechaModificacion=@fechaModificacion,usuarioImpreso=@usuarioImpreso,fechaImpreso=@fechaImpreso where idEnvio=@idEnvio", Tablas.ENVIO));
            // Addressed by idRemision, unlike the shipment counter.
            // actualizarNumeroImpresionEnvioRemision therefore rebinds its parameters between the
            // two statements.
            updateNumeroImpresionRemision = new StringBuilder(string.Format("update {0} set numeroImpresion=numeroImpresion+1,impreso=1 where idRemision=@idRemision", Tablas.REMISION));
            selectEstatusEnvio = new StringBuilder(string.Format("select estatus from {0} where idEnvio=@idEnvio", Tablas.ENVIO));
            selectNumeroImpresion = new StringBuilder(string.Format("select numeroImpresion from {0} where idEnvio=@idEnvio", Tablas.ENVIO));
            //CARGADOS
            updateEstatusCargado = new StringBuilder(string.Format("update {0} set estatus=@estatus, fechaCargado=@fechaCargado,usuarioCargado=@usuarioCargado where idEnvio=@idEnvio", Tablas.ENVIO));

            // Besides the status, stores the driver, the checker, the truck and the truck's trip
            // cost, all taken from the Envio object by cambiarEstatusEnRuta.
            updateEstatusEnRuta = new StringBuilder(string.Format("update {0} set estatus=@estatus, fechaEnRuta=@fechaEnRuta, observacionesSalida=@observacionesSalida, chofer=@chofer, checador=@checador,idCamion=@idCamion,costoViaje=@costoViaje,usuarioEnRuta=@usuarioEnRuta where idEnvio=@idEnvio", Tablas.ENVIO));

            // Records the odometer readings at start and end and the arrival and departure times
            // at the client. The user goes into both usuarioModificacion and usuarioEntregado.
            updateEstatusEntregado = new StringBuilder(string.Format("update {0} set estatus=@estatus, fechaEntregado=@fechaEntregado, observacionesEntrega=@observacionesEntrega,usuarioModificacion=@usuarioModificacion,kmFinal=@kmFinal,llegadaCliente=@llegadaCliente,salidaCliente=@salidaCliente,usuarioEntregado=@usuarioEntregado,kmInicial=@kmInicial where idEnvio=@idEnvio", Tablas.ENVIO));

            // Also resets viajeCompleto to 0, so a cancelled trip never stays marked as complete.
            updateEstatusCancelado = new StringBuilder(string.Format("update {0} set estatus=@estatus, motivoCancelacion=@motivoCancelacion, fechaCancelacion=@fechaCancelacion, usuarioCancelacion=@usuarioCancelacion, viajeCompleto=0 where idEnvio=@idEnvio", Tablas.ENVIO));

            //===================================================================SELECT IDENVIO 
            selectIdEnvio = new StringBuilder(string.Format("select idEnvio from {0} where consecutivo=@consecutivo and idSucursalOrigen=@idSucursalOrigen and idSucursalDestino=@idSucursalDestino", Tablas.ENVIO));

            // Stores the date and user of the PROCESO status. The status value itself comes from
            // the caller.
            updateEstatusProceso = new StringBuilder(string.Format("update {0} set estatus=@estatus, fechaProceso=@fechaProceso,usuarioProceso=@usuarioProceso where idEnvio=@idEnvio", Tablas.ENVIO));

            // Same pattern for the BLOQUEADO status, with its own date and user columns.
            updateEstatusBloqueo = new StringBuilder(string.Format("update {0} set estatus=@estatus, fechaBloqueo=@fechaBloqueo,usuarioBloqueo=@usuarioBloqueo where idEnvio=@idEnvio", Tablas.ENVIO));

            //Consultar que la remision no existe en el cobro
            envioExistentePorRemision = new StringBuilder(string.Format("select idEnvio from {0} where idRemision=@idRemision", Tablas.ENVIO));

            // Two statements in one command. The remision part also filters on idSucursal =
            // @idSucursalRemision, so it only matches when the remision belongs to the shipment's
            // origin branch.
            updateEstatusPago = new StringBuilder(string.Format("update {0} set estatus=@estatus, fechaPago=@fechaPago, usuarioPago=@usuarioPago where idEnvio=@idEnvio; " +
                "update {1} set estatus=@estatusRemision, fechaPago=@fechaPago, pagado=@pagado, usuarioPago=@usuarioPago, sucursalPago=@sucursalPago where idRemision=@idRemision and idSucursal=@idSucursalRemision", Tablas.ENVIO, Tablas.REMISION));
            //PAGO ENVIO
            updateEstatusPagoFrente = new StringBuilder(string.Format("update {0} set fechaPago=@fechaPago, usuarioPago=@usuarioPago,viajePagado=@viajePagado where idEnvio=@idEnvio;", Tablas.ENVIO));

            //Marcar para eliminar un envio de cobro donde la remision no es de la matriz
            updateMarcarPorEliminarEnvioCobro = new StringBuilder(string.Format("update {0} set estatus=@estatus, fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion where idEnvio=@idEnvio", Tablas.ENVIO));

            //Actualizar estatus a CLIENTE LLEVA
            updateEstatusCliente = new StringBuilder(string.Format("update {0} set estatus=@estatus, usuarioClienteLleva=@usuarioClienteLleva, fechaClienteLleva=@fechaClienteLleva where idEnvio=@idEnvio", Tablas.ENVIO));

            // Rolls the status back without clearing any of the dates already stored. The date
            // shown for the restored status is whatever value was saved earlier.
            regresarFlujoEnvio = new StringBuilder(string.Format("update {0} set estatus=@estatus where idEnvio=@idEnvio", Tablas.ENVIO));

            //Elimina los viajes en el frente para un envio
            eliminarViajesFrente = new StringBuilder(string.Format("delete from {0} where idRemision=@idRemision and tipo=0 and numeroViaje > 1; delete from {1} where idRemisionTraspaso=@idRemision;", Tablas.ENVIO, Tablas.PRODUCTO_VIAJE_REMISION));
        }

        #endregion

        //buscar envios existentes de una remision
        public List<InformacionEnvioDTO> buscarEnvioExistente(EnvioDTO envioDTO, TipoConexion tipoConexion) {
            // Assigning a new list drops any parameters the caller had queued. This is why
            // entityAdd adds its insert parameters only after this call. The DTO's tipo is not
            // bound.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", envioDTO.idRemision));
            parameters.Add(new MySqlParameter("@consecutivo", envioDTO.consecutivo));
            parameters.Add(new MySqlParameter("@idSucursalOrigen", envioDTO.idSucursalOrigen));
            List<InformacionEnvioDTO> enviosExistentes = new List<InformacionEnvioDTO>();
            // A null table gives an empty list. Callers use an empty list to mean that the
            // remision has no shipments yet.
            DataTable tabla = ExecuteReaderParameters(new ConsultaEnvios().buscarEnvioExistente().ToString(), tipoConexion);
            if (tabla != null) {
                foreach (DataRow dr in tabla.Rows) {
                    // Numeric flags become display labels: viajeCompleto "1" gives COMPLETA and
                    // any other value, including empty, gives INCOMPLETA. esFaltante "1" gives
                    // FALTANTE. Every row found is marked existe = true.
                    enviosExistentes.Add(new InformacionEnvioDTO { idEnvio = long.Parse(dr["idEnvio"].ToString()), estatus = (FlujoPedido)int.Parse(dr["estatus"].ToString()), existe = true, pagado = Convert.ToBoolean(dr["pagado"].ToString()), idSucursalDestino = long.Parse(dr["idSucursalDestino"].ToString()), idSucursalPago = dr["idSucursalPago"].ToString(), tipo = (TipoEnvio)int.Parse(dr["tipo"].ToString()), idRemision = long.Parse(dr["idRemision"].ToString()), numeroViaje = int.Parse(dr["numeroViaje"].ToString()), viajeCompleto = dr["viajeCompleto"].ToString().Equals("1") ? "COMPLETA" : "INCOMPLETA", viajePagado = dr["viajePagado"].ToString().Equals("1") ? "SI" : "NO", fechaEstatus = Convert.ToDateTime(dr["fechaEstatus"].ToString()), tipoViaje = dr["esFaltante"].ToString().Equals("1") ? "FALTANTE" : "VIAJE NORMAL", abonoOriginal = double.Parse(dr["abonoOriginal"].ToString()), faltanteOriginal = double.Parse(dr["faltanteOriginal"].ToString()), montoOriginal = double.Parse(dr["montoOriginal"].ToString()) });
                }
            }
            // Holds one entry per shipment row found for the remision, in the order the query
            // returns them.
            return enviosExistentes;
        }
        //Insertar un envio
        public long entityAdd(Envio envio, TipoConexion tipoConexion) {
            // Stays 0 unless the shipment header insert affects at least one row, so 0 tells the
            // caller nothing was stored.
            long idEnvio = 0;
            //Insertar productos del envio            
            insertProductoEnvio = new StringBuilder(string.Format("insert into {0} (idEnvio,idProducto,cantidad,cantidadEnviar,precio,importe,iva,subtotal,descuento,total,atipica,consecutivoPromocion,idIncidenciaCliente,precioCompra,idProductoPromocion,descripcion) values ", Tablas.PRODUCTO_ENVIO));
            parameters = new List<MySqlParameter>();
            // A new id is generated only when the caller left it at 0 and the target is the cloud.
            // A local insert uses the id already set on the object as it is.
            if (envio.idEnvio == 0 && tipoConexion == TipoConexion.Nube) {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", envio.CODIGO_MODELO));
                DataTable tabla = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                // If the id query fails, nothing is inserted and 0 is returned.
                if (tabla == null || tabla.Rows.Count == 0) {
                    return idEnvio;
                }
                DataRow dr = tabla.Rows[0];
                // The id is the prefix followed by 16 digits: 14 digits from year to second plus
                // two digits of hundredths. With a two-digit prefix this gives an 18-digit number,
                // which still fits in a long. Writing it back onto envio lets the caller and the
                // product rows use the same id.
                envio.idEnvio = long.Parse(dr["idEnvio"].ToString());
            }

            // Only idRemision, consecutivo and the origin branch are bound by the lookup. The
            // NODEFINIDO tipo is never sent.
            EnvioDTO envioDTO = new EnvioDTO { idRemision = envio.remision.idRemision, consecutivo = envio.remision.consecutivo, idSucursalOrigen = envio.sucursalOrigen.idSucursal, tipo = TipoEnvio.NODEFINIDO };
            // Runs before the insert, so the shipment being added is not counted among the
            // existing ones.
            List<InformacionEnvioDTO> envioExistente = buscarEnvioExistente(envioDTO, tipoConexion);
            // Clears the list that buscarEnvioExistente left in the shared field before the insert
            // parameters are added.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idEnvio", envio.idEnvio));

            parameters.Add(new MySqlParameter("@idRemision", envio.remision.idRemision));
            parameters.Add(new MySqlParameter("@consecutivo", envio.remision.consecutivo));
            parameters.Add(new MySqlParameter("@fechaEntrega", envio.fechaEntrega));
            parameters.Add(new MySqlParameter("@idSucursalOrigen", envio.sucursalOrigen.idSucursal));
            parameters.Add(new MySqlParameter("@tipo", envio.tipo));
            parameters.Add(new MySqlParameter("@modoEnvio", envio.modoEnvio.idModoEnvio));
            parameters.Add(new MySqlParameter("@total", envio.total));
            parameters.Add(new MySqlParameter("@abono", envio.abono));
            parameters.Add(new MySqlParameter("@restante", envio.restante));
            parameters.Add(new MySqlParameter("@montosCeros", envio.montosCeros));
            parameters.Add(new MySqlParameter("@idSucursalDestino", envio.sucursalDestino.idSucursal));
            parameters.Add(new MySqlParameter("@envia", envio.envia));
            parameters.Add(new MySqlParameter("@comentarios", envio.comentarios));
            parameters.Add(new MySqlParameter("@estatus", envio.estatus));
            parameters.Add(new MySqlParameter("@numeroImpresion", envio.numeroImpresion));
            parameters.Add(new MySqlParameter("@fechaCargado", envio.fechaCargado));
            parameters.Add(new MySqlParameter("@fechaEnRuta", envio.fechaEnRuta));
            parameters.Add(new MySqlParameter("@fechaEntregado", envio.fechaEntregado));
            parameters.Add(new MySqlParameter("@observacionesSalida", envio.observacionesSalida));
            parameters.Add(new MySqlParameter("@observacionesEntrega", envio.observacionesEntrega));
            parameters.Add(new MySqlParameter("@motivoCancelacion", envio.motivoCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", envio.fechaCancelacion));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", envio.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", envio.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", envio.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", envio.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", envio.fechaModificacion));
            parameters.Add(new MySqlParameter("@fechaProceso", envio.fechaProceso));
            parameters.Add(new MySqlParameter("@fechaBloqueo", envio.fechaBloqueo));
            parameters.Add(new MySqlParameter("@fechaPago", envio.fechaPago));
            parameters.Add(new MySqlParameter("@abonoOriginal", envio.abonoOriginal));
            parameters.Add(new MySqlParameter("@faltanteOriginal", envio.faltanteOriginal));
            parameters.Add(new MySqlParameter("@montoOriginal", envio.montoOriginal));
            parameters.Add(new MySqlParameter("@numeroViaje", envio.numeroViaje));
            // The flag is written as 1 or 0.
            parameters.Add(new MySqlParameter("@viajesMultiples", (envio.viajesMultiples ? 1 : 0)));

            // Returns the number of affected rows. The product insert and the returned id both
            // depend on this being above 0.
            int result = ExecuteNonQuery(insertEnvio.ToString(), tipoConexion);
            if (result > 0) {
                //Primero validar si tipo 2 envio existe o es un viaje
                if ((envioExistente.Count() == 0 || envio.tipo == TipoEnvio.FRENTE) || envio.tipo == TipoEnvio.COBRO) {
                    List<string> lstProductosEnvio = new List<string>();
                    parameters.Clear();
                    int indiceProducto = 0;
                    foreach (ProductoRemision pro in envio.productosEnvio) {
                        // Numeric values are placed in the SQL text with the invariant culture. A
                        // price of 12.5 is written as 12.5 rather than 12,5, which would split the
                        // tuple. Only the free-text description goes in as a numbered parameter:
                        // @descripcion0, @descripcion1 and so on.
                        lstProductosEnvio.Add(string.Format(CultureInfo.InvariantCulture, "({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},@descripcion{15})",
                            envio.idEnvio, pro.idProducto, pro.cantidad, pro.cantidadEnviar, pro.precio, pro.importe, pro.iva, pro.subtotal, pro.descuento,
                            pro.total, pro.atipica, pro.consecutivoPromocion, pro.idIncidenciaCliente, pro.precioCompra, pro.idProductoPromocion, indiceProducto));
                        // A missing alternative description is stored as an empty string, not as
                        // NULL.
                        parameters.Add(new MySqlParameter("@descripcion" + indiceProducto, pro.descripcionAlternativa ?? ""));
                        indiceProducto++;
                    }

                    //SE ARMA EL INSERT CON CADA UNO DE LOS PRODUCTOS
                    insertProductoEnvio.Append(string.Join(",", lstProductosEnvio));
                    insertProductoEnvio.Append(";");
                    // The affected-row count of the product insert is not checked. The method
                    // still returns the id even if this statement writes nothing.
                    ExecuteNonQuery(insertProductoEnvio.ToString(), tipoConexion);
                    // The audit entry is made only when storing locally. guardarAuditoria itself
                    // always writes to the cloud.
                    if (tipoConexion == TipoConexion.Local) {
                        string productos = "";
                        if (envio.productosEnvio != null && envio.productosEnvio.Count() > 0) {
                            // Builds a summary such as "code->quantity" for each product, joined
                            // by commas, so the audit text shows what was sent.
                            productos = string.Join(",", envio.productosEnvio.Select(x => string.Format("{0}->{1}", x.codigoInterno, x.cantidadEnviar)));
                        }
                        guardarAuditoria(string.Format("Envio de remisión 2 [frente] [{0}] - {1}", envio.remision.consecutivo, productos), "");
                    }
                }
                // Only the header insert decides the return value.
                idEnvio = envio.idEnvio;
            }
            return idEnvio;
        }
        public long guardarAuditoria(string evento, string impresora) {
            // Replaces the shared parameter list, so the method must not be called while another
            // method still needs its queued parameters.
            parameters = new List<MySqlParameter>();
            // The event text is stored in upper case.
            parameters.Add(new MySqlParameter("evento", evento.ToUpper()));
            // Falls back to NO_USUARIO when nobody is logged in, so the creation user is never
            // NULL.
            parameters.Add(new MySqlParameter("usuarioCreacion", UsuarioLoginCache.username == null ? "NO_USUARIO" : UsuarioLoginCache.username));
            parameters.Add(new MySqlParameter("fechaCreacion", DateTime.Now));
            parameters.Add(new MySqlParameter("usuarioAutorizacion", ""));
            parameters.Add(new MySqlParameter("impresora", impresora));
            // Records the machine name of the computer running the program, so entries from
            // different stations can be told apart.
            parameters.Add(new MySqlParameter("maquina", Environment.MachineName));
            string query = string.Format("insert into {0} " +
                "(evento,usuarioCreacion,fechaCreacion,usuarioAutorizacion,impresora,maquina) values " +
                "(@evento,@usuarioCreacion,@fechaCreacion,@usuarioAutorizacion,@impresora,@maquina)", Tablas.AUDITORIA);
            // Always writes to the cloud, whatever connection the calling method used. The third
            // argument is a message for the executor.
            return ExecuteNonQuery(query.ToString(), TipoConexion.Nube, "Guardando datos de auditoria.");
        }
        /// <summary>
        /// The generic list, remove and update operations are not available through this
        /// repository. Each of them throws NotSupportedException.
        /// </summary>
        public IEnumerable<Envio> entityList() {
            throw new NotSupportedException();
        }
        //Eliminar un envio
        public int entityRemove(long idEnvio, TipoConexion tipoConexion) {
            throw new NotSupportedException();
        }
        public long entityUpdate(Envio envio, TipoConexion tipoConexion) {
            throw new NotSupportedException();
        }
        //Obtener un envio
        public Envio obtenerInformacionEnvio(long idEnvio, bool vieneDeVentana, TipoConexion tipoConexion) {
            // Returns null when no shipment matches the id. The trip and product lookups run only
            // when the header was found.
            Envio envio = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", idEnvio));
            // The header query also supplies the origin branch's description, which is read into
            // sucursalOrigen.
            DataTable tabla = ExecuteReaderParameters(new ConsultaEnvios().obtenerInformacionEnvio().ToString(), tipoConexion);
            List<CatalogoEnvio> catalogoEnvio = new List<CatalogoEnvio>();
            if (tabla != null && tabla.Rows.Count > 0) {
                DataRow dr = tabla.Rows[0];
                // Maps the first row only. Dates go through their string form. The client arrival
                // and departure times must match exactly hh:mm:ss: 08:30:00 parses, while a value
                // not in that pattern throws a FormatException.
                envio = new Envio {
                    idEnvio = long.Parse(dr["idEnvio"].ToString()),
                    remision = new Remision { idRemision = long.Parse(dr["idRemision"].ToString()), consecutivo = int.Parse(dr["consecutivo"].ToString()) },
                    fechaEntrega = Convert.ToDateTime(dr["fechaEntrega"].ToString()),
                    sucursalOrigen = new Sucursal { idSucursal = long.Parse(dr["idSucursalOrigen"].ToString()), descripcion = dr["descripcion"].ToString() },
                    tipo = (TipoEnvio)int.Parse(dr["tipo"].ToString()),
                    modoEnvio = new CatalogoModoEnvio { idModoEnvio = int.Parse(dr["modoEnvio"].ToString()) },
                    total = double.Parse(dr["total"].ToString()),
                    abono = double.Parse(dr["abono"].ToString()),
                    restante = double.Parse(dr["restante"].ToString()),
                    montosCeros = bool.Parse(dr["montosCeros"].ToString()),
                    sucursalDestino = new Sucursal { idSucursal = long.Parse(dr["idSucursalDestino"].ToString()) },
                    envia = dr["envia"].ToString(),
                    comentarios = dr["comentarios"].ToString(),
                    estatus = (FlujoPedido)int.Parse(dr["estatus"].ToString()),
                    numeroImpresion = int.Parse(dr["numeroImpresion"].ToString()),
                    fechaProceso = Convert.ToDateTime(dr["fechaProceso"].ToString()),
                    fechaCargado = Convert.ToDateTime(dr["fechaCargado"].ToString()),
                    fechaEnRuta = Convert.ToDateTime(dr["fechaEnRuta"].ToString()),
                    fechaEntregado = Convert.ToDateTime(dr["fechaEntregado"].ToString()),
                    fechaBloqueo = Convert.ToDateTime(dr["fechaBloqueo"].ToString()),
                    observacionesSalida = dr["observacionesSalida"].ToString(),
                    chofer = new Empleado { idEmpleado = long.Parse(dr["chofer"].ToString()) },
                    checador = new Empleado { idEmpleado = long.Parse(dr["checador"].ToString()) },
                    camion = new Camion { idCamion = long.Parse(dr["idCamion"].ToString()) },
                    observacionesEntrega = dr["observacionesEntrega"].ToString(),
                    motivoCancelacion = dr["motivoCancelacion"].ToString(),
                    fechaCancelacion = Convert.ToDateTime(dr["fechaCancelacion"].ToString()),
                    usuarioCancelacion = dr["usuarioCancelacion"].ToString(),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                    usuarioModificacion = dr["usuarioModificacion"].ToString(),
                    fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                    fechaPago = Convert.ToDateTime(dr["fechaPago"].ToString()),
                    usuarioPago = dr["usuarioPago"].ToString(),
                    numeroViaje = int.Parse(dr["numeroViaje"].ToString()),
                    viajeCompleto = dr["viajeCompleto"].ToString().Equals("1") ? true : false,
                    viajePagado = dr["viajePagado"].ToString().Equals("1") ? true : false,
                    esFaltante = dr["esFaltante"].ToString().Equals("1") ? true : false,
                    abonoOriginal = double.Parse(dr["abonoOriginal"].ToString()),
                    faltanteOriginal = double.Parse(dr["faltanteOriginal"].ToString()),
                    montoOriginal = double.Parse(dr["montoOriginal"].ToString()),
                    viajesMultiples = dr["viajesMultiples"].ToString().Equals("1") ? true : false,
                    usuarioImpreso = dr["usuarioImpreso"].ToString(),
                    fechaImpreso = Convert.ToDateTime(dr["fechaImpreso"].ToString()),
                    usuarioProceso = dr["usuarioProceso"].ToString(),
                    usuarioCargado = dr["usuarioCargado"].ToString(),
                    usuarioEnRuta = dr["usuarioEnRuta"].ToString(),
                    usuarioEntregado = dr["usuarioEntregado"].ToString(),
                    kmInicial = double.Parse(dr["kmInicial"].ToString()),
                    kmFinal = double.Parse(dr["kmFinal"].ToString()),
                    llegadaCliente = TimeSpan.ParseExact(dr["llegadaCliente"].ToString(), @"hh\:mm\:ss", CultureInfo.InvariantCulture),
                    salidaCliente = TimeSpan.ParseExact(dr["salidaCliente"].ToString(), @"hh\:mm\:ss", CultureInfo.InvariantCulture),
                    usuarioBloqueo = dr["usuarioBloqueo"].ToString()
                };

                //PARA EVENTO DE REGRESAR UN FLUJO
                envio.remision.sucursal = envio.sucursalOrigen;
                // The CLIENTELLEVA date and user are read only in that status. For any other
                // status they keep their default values.
                if (envio.estatus == FlujoPedido.CLIENTELLEVA) {
                    envio.fechaClienteLleva = Convert.ToDateTime(dr["fechaClienteLleva"].ToString());
                    envio.usuarioClienteLleva = dr["usuarioClienteLleva"].ToString();
                }
                // When the logged-in branch is the destination, the remision's branch becomes the
                // cached current-branch object. This has to happen before products are mapped,
                // because each product takes its idSucursal from remision.sucursal.
                if (envio.sucursalDestino.idSucursal == UsuarioLoginCache.sucursalActual.idSucursal) {
                    envio.remision.sucursal = UsuarioLoginCache.sucursalActual;
                }

                // Runs after the CLIENTELLEVA fields are filled, since that status takes its date
                // from fechaClienteLleva.
                envio.fechaEstatus = obtenerFechaEstatus(envio);

                // The trip-count query and the product query both use idEnvio and idRemision,
                // which are bound here once.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idEnvio", envio.idEnvio));
                parameters.Add(new MySqlParameter("@idRemision", envio.remision.idRemision));
                // Defaults to a single trip when the count query returns nothing.
                envio.numeroDeViajes = 1;
                if (envio != null && envio.remision != null) {
                    DataTable tablaViajes = ExecuteReaderParameters(new ConsultaRemision().buscarNumeroFlujosRemisionEnvioNew(Tablas.ENVIO).ToString(), tipoConexion);
                    if (tablaViajes != null && tablaViajes.Rows.Count > 0) {
                        dr = tablaViajes.Rows[0];
                        envio.numeroDeViajes = int.Parse(dr["numeroDeViajes"].ToString());
                        int entregados = int.Parse(dr["cuantosEntregados"].ToString());
                        envio.viajesEntregados = "";
                        if (envio.numeroDeViajes > 1) {
                            // For 1 of 3 trips delivered this gives " - [ 1 entregados 2
                            // pendientes ]". With a single trip the text stays empty and no colour
                            // is set.
                            envio.viajesEntregados = string.Format(" - [ {0} entregados {1} pendientes ]", entregados, Math.Abs(entregados - envio.numeroDeViajes));
                            // The integer division happens before the value becomes a double. With
                            // 2 of 3 delivered, 200/3 gives 66, so the colour is Yellow. With 1 of
                            // 4 the result is 25, giving DarkOrange. 0 delivered gives IndianRed,
                            // and all delivered gives DarkSeaGreen.
                            double porcentaje = (entregados * 100) / envio.numeroDeViajes;
                            if (porcentaje < 25) {
                                envio.colorEntregados = System.Drawing.Color.IndianRed;
                            } else if (porcentaje >= 25 && porcentaje < 50) {
                                envio.colorEntregados = System.Drawing.Color.DarkOrange;
                            } else if (porcentaje >= 50 && porcentaje < 75) {
                                envio.colorEntregados = System.Drawing.Color.Yellow;
                            } else if (porcentaje >= 75 && porcentaje < 100) {
                                envio.colorEntregados = System.Drawing.Color.GreenYellow;
                            } else {
                                envio.colorEntregados = System.Drawing.Color.DarkSeaGreen;
                            }
                        }
                    }
                }
                // The product query depends on the trip count, so the count must be resolved
                // first. It reuses the idEnvio and idRemision parameters still in the list.
                DataTable tabla1 = ExecuteReaderParameters(new ConsultaEnvios().buscarProductosEnvio(vieneDeVentana, envio.numeroDeViajes).ToString(), tipoConexion);
                if (tabla1.Rows.Count > 0) {
                    // Page grouping for printing. iterador counts rows within a page and restarts
                    // at 1 when it reaches 13. Rows 1 to 12 get page 1, row 13 starts page 2, row
                    // 25 starts page 3, so each page holds 12 rows.
                    int ventanaFilas = 13;
                    int paginaNumero = 1;
                    int iterador = 1;
                    List<ProductoRemision> productoEnvios = new List<ProductoRemision>();
                    foreach (DataRow dr1 in tabla1.Rows) {
                        if (ventanaFilas - iterador == 0) {
                            iterador = 1;
                            paginaNumero++;
                        }
                        // Both cantidad and cantidadEnviar come from the cantidadEnviar column, so
                        // quantities reflect this shipment and not the whole sale. Promotion lines
                        // (consecutivoPromocion above 0) get a marker appended to their
                        // description.
                        productoEnvios.Add(new ProductoRemision {
                            idProductoRemision = int.Parse(dr1["idProductoEnvio"].ToString()),
                            idRemisionEnvio = long.Parse(dr1["idEnvio"].ToString()),
                            idProducto = long.Parse(dr1["idProducto"].ToString()),
                            cantidad = double.Parse(dr1["cantidadEnviar"].ToString()),
                            cantidadEnviar = double.Parse(dr1["cantidadEnviar"].ToString()),
                            precio = double.Parse(dr1["precio"].ToString()),
                            importe = double.Parse(dr1["importe"].ToString()),
                            iva = double.Parse(dr1["iva"].ToString()),
                            subtotal = double.Parse(dr1["subtotal"].ToString()),
                            descuento = double.Parse(dr1["descuento"].ToString()),
                            total = double.Parse(dr1["total"].ToString()),
                            idSucursal = envio.remision.sucursal.idSucursal,
                            descripcion = dr1["descripcion"].ToString() + (int.Parse(dr1["consecutivoPromocion"].ToString()) > 0 ? "*****PROMO*****" : ""),
                            codigoInterno = dr1["codigoInterno"].ToString(),
                            productoReferencia = long.Parse(dr1["productoReferencia"].ToString()),
                            agrupadorPagina = paginaNumero,
                            cantidadVenta = double.Parse(dr1["cantidadVenta"].ToString()),
                            atipica = bool.Parse(dr1["atipica"].ToString()),
                            consecutivoPromocion = int.Parse(dr1["consecutivoPromocion"].ToString()),
                            idIncidenciaCliente = long.Parse(dr1["idIncidenciaCliente"].ToString()),
                            precioCompra = double.Parse(dr1["precioCompra"].ToString()),
                            peso = double.Parse(dr1["peso"].ToString()),
                            idProductoPromocion = long.Parse(dr1["idProductoPromocion"].ToString()),
                            descripcionAlternativa = dr1["descripcionAlternativa"].ToString()//Para la mofificacion de producto desde el modulo de envios
                        });
                        iterador++;
                    }
                    // When the query returns no products, productosEnvio keeps whatever value the
                    // Envio constructor gave it.
                    envio.productosEnvio = productoEnvios;
                }
            }
            return envio;
        }

        //Fecha en la que el envio llego a su estatus actual
        private DateTime obtenerFechaEstatus(Envio flujoRegreso) {
            // Maps each status to the column its own update writes. IMPRESO and PORELIMINAR use
            // fechaModificacion because those updates stamp that column. Any status not listed
            // gets the current time.
            switch (flujoRegreso.estatus) {
                case FlujoPedido.PORPROCESAR:
                    return flujoRegreso.fechaCreacion;
                case FlujoPedido.IMPRESO:
                    return flujoRegreso.fechaModificacion;
                case FlujoPedido.PROCESO:
                    return flujoRegreso.fechaProceso;
                case FlujoPedido.CARGADO:
                    return flujoRegreso.fechaCargado;
                case FlujoPedido.ENRUTA:
                    return flujoRegreso.fechaEnRuta;
                case FlujoPedido.ENTREGADO:
                    return flujoRegreso.fechaEntregado;
                case FlujoPedido.CANCELADO:
                    return flujoRegreso.fechaCancelacion;
                case FlujoPedido.BLOQUEADO:
                    return flujoRegreso.fechaBloqueo;
                case FlujoPedido.CLIENTELLEVA:
                    return flujoRegreso.fechaClienteLleva;
                case FlujoPedido.PORELIMINAR:
                    return flujoRegreso.fechaModificacion;
                default:
                    return DateTime.Now;
            }
        }

        #region Pedidos
        public IEnumerable<CatalogoEnvio> pedidosEnviados(long idSucursalOrigen, DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion, bool buscarCancelados = false, int consecutivo = 0) {
            // The dates are sent as yyyy-MM-dd strings, so only the day counts. With the default
            // consecutivo of 0, the query builder picks its text from that value and from
            // buscarCancelados.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursalOrigen", idSucursalOrigen));
            parameters.Add(new MySqlParameter("@fechaInicio", fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", fechaFin.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@consecutivo", consecutivo));
            DataTable tablaPedidos = ExecuteReaderParameters(new ConsultaEnvios().obtenerPedidosEnviados(buscarCancelados, consecutivo).ToString(), tipoConexion);
            List<CatalogoEnvio> pedidosNube = new List<CatalogoEnvio>();
            if (tablaPedidos != null && tablaPedidos.Rows.Count > 0) {
                foreach (DataRow dr in tablaPedidos.Rows) {
                    // estatusDescripcion is the enum member name of the stored status.
                    // viajeCompleto is true only when the column parses to 1. This listing does
                    // not read viajePagado.
                    pedidosNube.Add(new CatalogoEnvio {
                        idEnvio = long.Parse(dr["idEnvio"].ToString()),
                        consecutivo = int.Parse(dr["consecutivo"].ToString()),
                        descripcion = dr["descripcion"].ToString(),
                        estatus = (FlujoPedido)int.Parse(dr["estatus"].ToString()),
                        idRemision = long.Parse(dr["idRemision"].ToString()),
                        fechaCancelacion = Convert.ToDateTime(dr["fechaCancelacion"].ToString()),
                        usuarioCancelacion = dr["usuarioCancelacion"].ToString(),
                        motivoCancelacion = dr["motivoCancelacion"].ToString(),
                        estatusDescripcion = ((FlujoPedido)int.Parse(dr["estatus"].ToString())).ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        fechaEntrega = Convert.ToDateTime(dr["fechaEntrega"].ToString()),
                        fechaPago = Convert.ToDateTime(dr["fechaPago"].ToString()),
                        total = double.Parse(dr["total"].ToString()),
                        abono = double.Parse(dr["abono"].ToString()),
                        restante = double.Parse(dr["restante"].ToString()),
                        modoEnvio = dr["modoEnvio"].ToString(),
                        tipoCadena = dr["tipoCadena"].ToString(),
                        origen = dr["origen"].ToString(),
                        comentarios = dr["comentarios"].ToString(),
                        idSucursal = long.Parse(dr["idSucursal"].ToString()),
                        tipo = int.Parse(dr["tipo"].ToString()),
                        numeroViaje = int.Parse(dr["numeroViaje"].ToString()),
                        viajeCompleto = int.Parse(dr["viajeCompleto"].ToString()).Equals(1),
                    });
                }
            }
            return pedidosNube;
        }
        public IEnumerable<CatalogoEnvio> pedidosRecibidos(long idSucursalDestino, DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion, int consecutivo = 0) {
            // Mirrors pedidosEnviados for the destination branch. It has no switch for cancelled
            // shipments, and it also reads whether the trip was paid.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursalDestino", idSucursalDestino));
            parameters.Add(new MySqlParameter("@fechaInicio", fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", fechaFin.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@consecutivo", consecutivo));
            DataTable tablaPedidos = ExecuteReaderParameters(new ConsultaEnvios().obtenerPedidosRecibidos(consecutivo).ToString(), tipoConexion);
            List<CatalogoEnvio> pedidosLocal = new List<CatalogoEnvio>();
            if (tablaPedidos != null && tablaPedidos.Rows.Count > 0) {
                foreach (DataRow dr in tablaPedidos.Rows) {
                    // The same row mapping as the sent list, plus viajePagado, which is true only
                    // when the column parses to 1.
                    pedidosLocal.Add(new CatalogoEnvio {
                        idEnvio = long.Parse(dr["idEnvio"].ToString()),
                        consecutivo = int.Parse(dr["consecutivo"].ToString()),
                        descripcion = dr["descripcion"].ToString(),
                        estatus = (FlujoPedido)int.Parse(dr["estatus"].ToString()),
                        idRemision = long.Parse(dr["idRemision"].ToString()),
                        fechaCancelacion = Convert.ToDateTime(dr["fechaCancelacion"].ToString()),
                        usuarioCancelacion = dr["usuarioCancelacion"].ToString(),
                        motivoCancelacion = dr["motivoCancelacion"].ToString(),
                        estatusDescripcion = ((FlujoPedido)int.Parse(dr["estatus"].ToString())).ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        fechaEntrega = Convert.ToDateTime(dr["fechaEntrega"].ToString()),
                        fechaPago = Convert.ToDateTime(dr["fechaPago"].ToString()),
                        total = double.Parse(dr["total"].ToString()),
                        abono = double.Parse(dr["abono"].ToString()),
                        restante = double.Parse(dr["restante"].ToString()),
                        modoEnvio = dr["modoEnvio"].ToString(),
                        tipoCadena = dr["tipoCadena"].ToString(),
                        origen = dr["origen"].ToString(),
                        comentarios = dr["comentarios"].ToString(),
                        idSucursal = long.Parse(dr["idSucursal"].ToString()),
                        tipo = int.Parse(dr["tipo"].ToString()),
                        numeroViaje = int.Parse(dr["numeroViaje"].ToString()),
                        viajeCompleto = int.Parse(dr["viajeCompleto"].ToString()).Equals(1),
                        viajePagado = int.Parse(dr["viajePagado"].ToString()).Equals(1),
                    });
                }
            }
            return pedidosLocal;
        }
        #endregion


        //Buscar una remision para empezar con el proceso de envio
        public Remision buscarRemisionEnvio(RemisionDTO remisionDTO, TipoConexion tipoConexion) {
            // Returns null when the remision is not found, so the shipment process cannot start.
            Remision input = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", remisionDTO.idRemision));
            parameters.Add(new MySqlParameter("@consecutivo", remisionDTO.consecutivo));
            DataTable remisionTabla = ExecuteReaderParameters(new ConsultaEnvios().buscarRemisionEnvio().ToString(), tipoConexion);
            if (remisionTabla != null && remisionTabla.Rows.Count > 0) {
                input = new Remision();
                DataRow dr = remisionTabla.Rows[0];
                input.idRemision = long.Parse(dr["idRemision"].ToString());
                input.numeroCotizacion = int.Parse(dr["numeroCotizacion"].ToString());
                input.consecutivo = int.Parse(dr["consecutivo"].ToString());
                input.tipo = new CatalogoTipoRemision { idTipo = int.Parse(dr["tipo"].ToString()) };
                input.cliente = new Cliente { idCliente = long.Parse(dr["idCliente"].ToString()) };
                input.domicilio = new Domicilio { idDomicilio = long.Parse(dr["idDomicilio"].ToString()) };
                input.fechaEntrega = Convert.ToDateTime(dr["fechaEntrega"].ToString());
                input.sucursal = new Sucursal { idSucursal = long.Parse(dr["idSucursal"].ToString()) };
                input.recibe = dr["recibe"].ToString();
                input.estatus = (EstatusVentas)int.Parse(dr["estatus"].ToString());
                input.descuento = double.Parse(dr["descuento"].ToString());
                input.monto = double.Parse(dr["monto"].ToString());
                input.iva = double.Parse(dr["iva"].ToString());
                input.parametro = double.Parse(dr["parametro"].ToString());
                input.envio = double.Parse(dr["envio"].ToString());
                input.envioDomingo = double.Parse(dr["envioDomingo"].ToString());
                input.total = double.Parse(dr["total"].ToString());
                input.impreso = bool.Parse(dr["impreso"].ToString());
                input.atiende = dr["atiende"].ToString();
                input.entrega = Convert.ToDateTime(dr["entrega"].ToString());
                input.fechaPago = Convert.ToDateTime(dr["fechaPago"].ToString());
                input.motivoCancelacion = dr["motivoCancelacion"].ToString();
                input.llaveComprobante = dr["llaveComprobante"].ToString();
                input.esFrente = bool.Parse(dr["esFrente"].ToString());
                input.fleteDomingo = bool.Parse(dr["fleteDomingo"].ToString());
                input.pagado = bool.Parse(dr["pagado"].ToString());
                input.envioExpress = bool.Parse(dr["envioExpress"].ToString());
                input.envioCredito = bool.Parse(dr["envioCredito"].ToString());
                input.mejoravit = bool.Parse(dr["mejoravit"].ToString());
                input.numeroImpresion = int.Parse(dr["numeroImpresion"].ToString());
                input.usuarioCreacion = dr["usuarioCreacion"].ToString();
                input.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                input.usuarioCancelacion = dr["usuarioCancelacion"].ToString();
                input.fechaCancelacion = Convert.ToDateTime(dr["fechaCancelacion"].ToString());
                input.comentarios = dr["comentarios"].ToString();
                input.usuarioPago = dr["usuarioPago"].ToString();
                input.canal = (CanalVenta)int.Parse(dr["canal"].ToString());
                long idSucursalPago = 0;
                // A blank or whitespace-only payment branch becomes 0. A value such as " 3 " is
                // trimmed and parses to 3.
                if (dr["sucursalPago"].ToString().Trim().Length > 0) {
                    idSucursalPago = long.Parse(dr["sucursalPago"].ToString().Trim());
                }
                input.sucursalPago = new Sucursal { idSucursal = idSucursalPago };
                input.esTransferencia = bool.Parse(dr["esTransferencia"].ToString());
                input.equipoDeSeguridad = bool.Parse(dr["equipoDeSeguridad"].ToString());
            }
            return input;
        }
        //Actualizar impresion de envio y remision
        public int actualizarNumeroImpresionEnvioRemision(long idEnvio, long idRemision, TipoConexion tipoConexion) {
            // Two separate statements: first the shipment's counter, then the remision's. Only the
            // remision update's affected-row count is returned.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", idEnvio));
            ExecuteNonQuery(updateNumeroImpresionEnvio.ToString(), tipoConexion);
            // Each statement is bound to a different key, so the list is emptied before
            // @idRemision is added.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            return ExecuteNonQuery(updateNumeroImpresionRemision.ToString(), tipoConexion);
        }
        //Obtener estatus de envio
        public FlujoPedido obtenerEstatusEnvio(long idEnvio, TipoConexion tipoConexion) {
            // PORPROCESAR is returned both when the shipment has that status and when no row is
            // found.
            FlujoPedido estatus = FlujoPedido.PORPROCESAR;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", idEnvio));
            DataTable tabla = ExecuteReaderParameters(selectEstatusEnvio.ToString(), tipoConexion);
            if (tabla != null && tabla.Rows.Count > 0) {
                estatus = (FlujoPedido)int.Parse(tabla.Rows[0]["estatus"].ToString());
            }
            return estatus;
        }
        //METODOS PARA CAMBIAR ESTATUS
        public void cambiarEstatusCargado(Envio envio, TipoConexion tipoConexion) {
            // The status and date come from the Envio object, so the caller must set them first.
            // The user is always the logged-in user from the cache.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", envio.idEnvio));
            parameters.Add(new MySqlParameter("@estatus", envio.estatus));
            parameters.Add(new MySqlParameter("@fechaCargado", envio.fechaCargado));
            parameters.Add(new MySqlParameter("@usuarioCargado", UsuarioLoginCache.username));
            ExecuteNonQuery(updateEstatusCargado.ToString(), tipoConexion);
        }


        public void cambiarEstatusEnRuta(Envio envio, TipoConexion tipoConexion) {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", envio.idEnvio));
            parameters.Add(new MySqlParameter("@estatus", envio.estatus));
            parameters.Add(new MySqlParameter("@fechaEnRuta", envio.fechaEnRuta));
            parameters.Add(new MySqlParameter("@observacionesSalida", envio.observacionesSalida));
            // The driver, checker and truck objects must be set on the envio. The trip cost is
            // taken from the truck object, not from the shipment.
            parameters.Add(new MySqlParameter("@chofer", envio.chofer.idEmpleado));
            parameters.Add(new MySqlParameter("@checador", envio.checador.idEmpleado));
            parameters.Add(new MySqlParameter("@idCamion", envio.camion.idCamion));
            parameters.Add(new MySqlParameter("@costoViaje", envio.camion.costoViaje));
            parameters.Add(new MySqlParameter("@usuarioEnRuta", UsuarioLoginCache.username));
            ExecuteNonQuery(updateEstatusEnRuta.ToString(), tipoConexion);
        }

        public void cambiarEstatusEntregado(Envio envio, TipoConexion tipoConexion) {
            // Both user columns of the delivered update receive the logged-in user, while the
            // odometer readings and client times come from the envio.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", envio.idEnvio));
            parameters.Add(new MySqlParameter("@estatus", envio.estatus));
            parameters.Add(new MySqlParameter("@fechaEntregado", envio.fechaEntregado));
            parameters.Add(new MySqlParameter("@observacionesEntrega", envio.observacionesEntrega));
            parameters.Add(new MySqlParameter("@usuarioModificacion", UsuarioLoginCache.username));
            parameters.Add(new MySqlParameter("@kmInicial", envio.kmInicial));
            parameters.Add(new MySqlParameter("@kmFinal", envio.kmFinal));
            parameters.Add(new MySqlParameter("@llegadaCliente", envio.llegadaCliente));
            parameters.Add(new MySqlParameter("@salidaCliente", envio.salidaCliente));
            parameters.Add(new MySqlParameter("@usuarioEntregado", UsuarioLoginCache.username));
            ExecuteNonQuery(updateEstatusEntregado.ToString(), tipoConexion);
        }

        public int cambiarEstatusImpreso(long idEnvio, TipoConexion tipoConexion) {
            // -1 means the shipment was not found. In that case nothing is updated and -1 is
            // returned.
            int numeroImpresion = -1;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", idEnvio));
            DataTable tabla = ExecuteReaderParameters(selectNumeroImpresion.ToString(), tipoConexion);
            if (tabla != null && tabla.Rows.Count > 0) {
                numeroImpresion = int.Parse(tabla.Rows[0]["numeroImpresion"].ToString());
            }
            // The status becomes IMPRESO only after the print counter has been increased, normally
            // by actualizarNumeroImpresionEnvioRemision. A shipment still at 0 prints returns 0
            // and keeps its status.
            if (numeroImpresion > 0) {
                // Appended to the list that still holds @idEnvio from the select, so the update
                // reuses that binding.
                parameters.Add(new MySqlParameter("@estatus", FlujoPedido.IMPRESO));
                parameters.Add(new MySqlParameter("@fechaModificacion", DateTime.Now));
                parameters.Add(new MySqlParameter("@usuarioImpreso", UsuarioLoginCache.username));
                parameters.Add(new MySqlParameter("@fechaImpreso", DateTime.Now));
                ExecuteNonQuery(updateEstatusImpreso.ToString(), tipoConexion);
            }
            return numeroImpresion;
        }

        public int cancelarEnvio(Envio envio, TipoConexion tipoConexion) {
            // The status, reason, date and user all come from the caller's object. The update also
            // resets viajeCompleto.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", envio.idEnvio));
            parameters.Add(new MySqlParameter("@estatus", envio.estatus));
            parameters.Add(new MySqlParameter("@motivoCancelacion", envio.motivoCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", envio.fechaCancelacion));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", envio.usuarioCancelacion));
            // The cancel statement does not use @idRemision. It is bound here for the cleanup
            // statement that follows.
            parameters.Add(new MySqlParameter("@idRemision", envio.remision.idRemision));
            int resultado = ExecuteNonQuery(updateEstatusCancelado.ToString(), tipoConexion);
            // The extra trip rows (tipo 0 with numeroViaje above 1) and the trip product rows of
            // the remision are deleted only when the cancellation changed a row. The return value
            // counts only the cancellation.
            if (resultado > 0) {
                ExecuteNonQuery(eliminarViajesFrente.ToString(), tipoConexion);
            }
            return resultado;
        }

        public Envio obtenerEnvioPorConsecutivo(EnvioDTO envioDTO, TipoConexion tipoConexion) {
            //Buscar el idEnvio (EN LA SUCURSAL)
            parameters = new List<MySqlParameter>();
            // The shipment is found by remision number plus origin and destination branch. If
            // several rows match, the first one is used.
            parameters.Add(new MySqlParameter("@consecutivo", envioDTO.consecutivo));
            parameters.Add(new MySqlParameter("@idSucursalOrigen", envioDTO.idSucursalOrigen));
            parameters.Add(new MySqlParameter("@idSucursalDestino", envioDTO.idSucursalDestino));
            DataTable tabla = ExecuteReaderParameters(selectIdEnvio.ToString(), tipoConexion);
            if (tabla != null && tabla.Rows.Count > 0) {
                DataRow dr = tabla.Rows[0];
                envioDTO.idEnvio = long.Parse(dr["idEnvio"].ToString());
                // A found row with id 0 is treated as not found, and the method returns null.
                if (envioDTO.idEnvio > 0) {
                    // Delegates to obtenerInformacionEnvio, which reloads the full header, trip
                    // counts and products for the id found.
                    return obtenerInformacionEnvio(envioDTO.idEnvio, envioDTO.vieneDeVentana, tipoConexion);
                }
            }
            return null;
        }

        public void cambiarEstatusProceso(Envio envio, TipoConexion tipoConexion) {
            // Same pattern as the other status changes: status and date from the envio, user from
            // the login cache.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", envio.idEnvio));
            parameters.Add(new MySqlParameter("@estatus", envio.estatus));
            parameters.Add(new MySqlParameter("@fechaProceso", envio.fechaProceso));
            parameters.Add(new MySqlParameter("@usuarioProceso", UsuarioLoginCache.username));
            ExecuteNonQuery(updateEstatusProceso.ToString(), tipoConexion);
        }

        public void cambiarEstatusBloqueo(Envio envio, TipoConexion tipoConexion) {
            // The block date comes from the envio, and the user from the login cache.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", envio.idEnvio));
            parameters.Add(new MySqlParameter("@estatus", envio.estatus));
            parameters.Add(new MySqlParameter("@fechaBloqueo", envio.fechaBloqueo));
            parameters.Add(new MySqlParameter("@usuarioBloqueo", UsuarioLoginCache.username));
            ExecuteNonQuery(updateEstatusBloqueo.ToString(), tipoConexion);
        }
        //Actualizar estatus a CLIENTE LLEVA
        public void cambiarEstatusCliente(Envio envio, TipoConexion tipoConexion) {
            // Unlike the other status changes, the user here comes from the envio rather than the
            // login cache.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", envio.idEnvio));
            parameters.Add(new MySqlParameter("@estatus", envio.estatus));
            parameters.Add(new MySqlParameter("@usuarioClienteLleva", envio.usuarioClienteLleva));
            parameters.Add(new MySqlParameter("@fechaClienteLleva", envio.fechaClienteLleva));
            ExecuteNonQuery(updateEstatusCliente.ToString(), tipoConexion);
        }

        public int eliminarEnvioExistente(long idRemision, TipoEnvio tipoEnvio, TipoConexion tipoConexion) {
            // Becomes 1 as soon as the remision has at least one shipment, whatever the deletes
            // below affect.
            int regreso = 0;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            eliminarEnvioPorRemision = new StringBuilder("delete ");
            DataTable tabla = ExecuteReaderParameters(envioExistentePorRemision.ToString(), tipoConexion);
            // Each shipment of the remision is handled in turn, and the parameters are rebound for
            // its id in every pass.
            if (tabla.Rows.Count > 0) {
                foreach (DataRow dr in tabla.Rows) {
                    long idEnvio = long.Parse(dr["idEnvio"].ToString());

                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@idEnvio", idEnvio));
                    parameters.Add(new MySqlParameter("@idRemision", idRemision));
                    parameters.Add(new MySqlParameter("@tipo", tipoEnvio));
                    // Only in the local database is the remision row flagged esFrente removed as
                    // well.
                    if (tipoConexion == TipoConexion.Local) {
                        ExecuteNonQuery(string.Format("delete from {0} where idRemision=@idRemision and esFrente=1", Tablas.REMISION), tipoConexion, "");
                    }

                    // Product rows are deleted for every shipment of the remision. The header row
                    // below is deleted only when its tipo matches tipoEnvio.
                    ExecuteNonQuery(string.Format("delete from {0} where idEnvio=@idEnvio", Tablas.PRODUCTO_ENVIO), tipoConexion, "");
                    ExecuteNonQuery(string.Format("delete from {0} where idEnvio=@idEnvio and tipo=@tipo", Tablas.ENVIO), tipoConexion, "");
                }
                regreso = 1;
            }
            return regreso;
        }

        //buscar los envios de la sucursal dependiendo de las fechas de inicio y fin
        public DataTable buscarEnviosCobro(long idSucusal, DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion) {
            // Returns the raw table from the query, or whatever the executor gives back when the
            // query fails. The parameter name is kept exactly as the query text expects it.
            DataTable enviosTabla = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucusal", idSucusal));
            parameters.Add(new MySqlParameter("@fechaInicio", fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", fechaFin.ToString("yyyy-MM-dd")));
            enviosTabla = ExecuteReaderParameters(new ConsultaEnvios().buscarEnviosCobro().ToString(), tipoConexion);
            return enviosTabla;
        }

        public bool cambiarEstatusPago(Envio envio, TipoConexion tipoConexion) {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", envio.idEnvio));
            parameters.Add(new MySqlParameter("@estatus", envio.estatus));
            parameters.Add(new MySqlParameter("@fechaPago", envio.fechaPago));
            parameters.Add(new MySqlParameter("@usuarioPago", envio.usuarioPago));

            // The remision's status is sent as its numeric value, and pagado as 1 or 0.
            parameters.Add(new MySqlParameter("@estatusRemision", (int)envio.remision.estatus));
            parameters.Add(new MySqlParameter("@pagado", (envio.remision.pagado ? 1 : 0)));
            parameters.Add(new MySqlParameter("@idRemision", envio.remision.idRemision));
            parameters.Add(new MySqlParameter("@sucursalPago", UsuarioLoginCache.sucursalActual.idSucursal));
            //PARA VALIDAR QUE EL COBRADOR NO VAYA A ACTUALIZAR LOS DATOS DE LA REMISION AL PAGAR UN VIAJE EN EL FRENTE, PORQUE LA REMISION PUEDE TENER MAS VIAJES
            parameters.Add(new MySqlParameter("@idSucursalRemision", envio.sucursalOrigen.idSucursal));

            // Used only by the frente update. The COBRO statement ignores it.
            parameters.Add(new MySqlParameter("@viajePagado", (envio.viajePagado ? 1 : 0)));

            int resultado;
            // A COBRO shipment updates both its own row and the remision. Any other type records
            // only the payment date, the user and the paid-trip flag, and keeps its status.
            if (envio.tipo == TipoEnvio.COBRO) {
                resultado = ExecuteNonQuery(updateEstatusPago.ToString(), tipoConexion);
            }
            else {
                resultado = ExecuteNonQuery(updateEstatusPagoFrente.ToString(), tipoConexion);
            }

            // True whenever the executed update reports affected rows.
            if (resultado>0) {
                return true;
            }
            else return false;
        }

        //Marcar para eliminar un envio
        public bool cambiarEstatusPorEliminarEnvioCobro(Envio envio, long idSucursal, int cuantosEnviosExistentes, TipoConexion tipoConexion) {
            // Holds the result of the last statement run, which decides the returned bool.
            int resultado;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", envio.idEnvio));
            parameters.Add(new MySqlParameter("@estatus", envio.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", envio.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", envio.usuarioModificacion));
            // Bound for the remision delete, which runs only in one case.
            parameters.Add(new MySqlParameter("@idRemision", envio.remision.idRemision));

            //si la remision es de la misma sucursal donde se va a eliminar el pedido, eliminar el envio aqui y en la nube
            if (idSucursal == envio.sucursalOrigen.idSucursal) {
                //Eliminar remision si es el unico envio en la sucursal
                if (tipoConexion == TipoConexion.Local) {
                    // The local remision is removed only when this is its only shipment in the
                    // branch.
                    if(cuantosEnviosExistentes == 1) {
                        resultado = ExecuteNonQuery(string.Format("delete from {0} where idRemision=@idRemision", Tablas.REMISION), tipoConexion, "");
                    }
                }

                // Product rows go first, then the shipment row, and only when it is tipo 2. The
                // same two deletes are then repeated on the cloud.
                resultado = ExecuteNonQuery(string.Format("delete from {0} where idEnvio=@idEnvio", Tablas.PRODUCTO_ENVIO), tipoConexion, "");

                resultado = ExecuteNonQuery(string.Format("delete from {0} where idEnvio=@idEnvio and tipo=2", Tablas.ENVIO), tipoConexion, "");
                //REPETIR EN LA NUBE
                resultado = ExecuteNonQuery(string.Format("delete from {0} where idEnvio=@idEnvio", Tablas.PRODUCTO_ENVIO), TipoConexion.Nube, "");

                // Because this cloud delete runs last, the method's result reflects only this
                // statement.
                resultado = ExecuteNonQuery(string.Format("delete from {0} where idEnvio=@idEnvio and tipo=2", Tablas.ENVIO), TipoConexion.Nube, "");
            }
            else {
                // A shipment from another branch is not deleted. It is only marked with the status
                // the caller set.
                resultado = ExecuteNonQuery(updateMarcarPorEliminarEnvioCobro.ToString(), tipoConexion);
            }

            if (resultado > 0) {
                return true;
            }
            else return false;
        }

        //REGRESAR EL FLUJO DE UN ENVIO
        public int regresarFlujoRemisiones(long idEnvio, FlujoPedido estatus, TipoConexion tipoConexion) {
            // The status is stored as its numeric value.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEnvio", idEnvio));
            parameters.Add(new MySqlParameter("@estatus", (int)estatus));
            int resultado = ExecuteNonQuery(regresarFlujoEnvio.ToString(), tipoConexion);
            return resultado;
        }

        //Replicar el flujo en el frente (Crear el envio en el frente para que se puedan andar manipulando los estatus)
        public int replicarEnvioViaje(long idEnvio, long idRemision, int numeroViajes, bool esFaltante, TipoConexion tipoConexion) {
            // Stays 0 when no base id is obtained or no new trip is created.
            int valor = 0;
            // The base id always comes from the cloud clock, and each new trip gets the next
            // number after it.
            long idEnvioReplica = obtenerIdEnvioReplica();
            if (idEnvioReplica > 0) {
                //Buscar si ya existen viajes en el frente para no volver a crearlos
                int numeroViajeActual = numeroViajesActual(idRemision, tipoConexion);
                parameters = new List<MySqlParameter>();
                parameters.Add(new MySqlParameter("@idEnvio", idEnvio));
                parameters.Add(new MySqlParameter("@numeroViajes", numeroViajes));
                parameters.Add(new MySqlParameter("@idRemision", idRemision));
                parameters.Add(new MySqlParameter("@esFaltante", (esFaltante ? 1 : 0)));
                //Repetir desde el numero de viaje que existe hasta los que pida el mostrador
                for (int i = (numeroViajeActual + 1); i <= numeroViajes; i++) {
                    idEnvioReplica = idEnvioReplica + 1;
                    // The statement text comes from ConsultaEnvios for this trip number and id. It
                    // reads the four parameters bound above.
                    ExecuteNonQuery(new ConsultaEnvios().replicarFlujo(i, idEnvioReplica).ToString(), tipoConexion);
                    valor = numeroViajes;
                }
            }
            return valor;
        }

        public int numeroViajesActual(long idRemision, TipoConexion tipoConexion) {
            // Defaults to 1 when no table comes back. Only tipo 0 rows, the trip rows, are
            // counted.
            int numeroViaje = 1;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            StringBuilder selectNumeroViajes = new StringBuilder(string.Format("select max(numeroViaje) as numeroViaje from {0} where idRemision=@idRemision and tipo=0", Tablas.ENVIO));
            DataTable payload = ExecuteReaderParameters(selectNumeroViajes.ToString(), tipoConexion);
            if(payload != null && payload.Rows.Count > 0) {
                DataRow dr = payload.Rows[0];
                numeroViaje = int.Parse(dr["numeroViaje"].ToString());
            }
            return numeroViaje;
        }

        //Obtener id para el nuevo envio
        private long obtenerIdEnvioReplica() {
            // Returns 0 when the id query yields no row, and replicarEnvioViaje then creates
            // nothing.
            long idEnvioReplica = 0;
            parameters = new List<MySqlParameter>();
            // A fixed prefix, 26, is bound here instead of a model code from a shipment.
            parameters.Add(new MySqlParameter("@CODIGO_MODELO", "26"));
            // A local builder with the same name and format as the field. It always runs against
            // the cloud, whatever connection the caller uses.
            StringBuilder selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idEnvio");
            DataTable tabla1 = ExecuteReaderParameters(selectObtenerId.ToString(), TipoConexion.Nube);
            if (tabla1 != null && tabla1.Rows.Count > 0) {
                DataRow dr1 = tabla1.Rows[0];
                idEnvioReplica = long.Parse(dr1["idEnvio"].ToString());
            }
            return idEnvioReplica;
        }

        /// <summary>
        /// Lets the caller write the header, the products, or both, for an envio that already has
        /// its id. The id is never generated here.
        /// </summary>
        public long insertarEnvioValidacion(Envio envio, bool insertarEnvio, bool insertarProductos, TipoConexion tipoConexion) {
            if (insertarEnvio) {
                parameters = new List<MySqlParameter>();
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idEnvio", envio.idEnvio));

                parameters.Add(new MySqlParameter("@idRemision", envio.remision.idRemision));
                parameters.Add(new MySqlParameter("@consecutivo", envio.remision.consecutivo));
                parameters.Add(new MySqlParameter("@fechaEntrega", envio.fechaEntrega));
                parameters.Add(new MySqlParameter("@idSucursalOrigen", envio.sucursalOrigen.idSucursal));
                parameters.Add(new MySqlParameter("@tipo", envio.tipo));
                parameters.Add(new MySqlParameter("@modoEnvio", envio.modoEnvio.idModoEnvio));
                parameters.Add(new MySqlParameter("@total", envio.total));
                parameters.Add(new MySqlParameter("@abono", envio.abono));
                parameters.Add(new MySqlParameter("@restante", envio.restante));
                parameters.Add(new MySqlParameter("@montosCeros", envio.montosCeros));
                parameters.Add(new MySqlParameter("@idSucursalDestino", envio.sucursalDestino.idSucursal));
                parameters.Add(new MySqlParameter("@envia", envio.envia));
                parameters.Add(new MySqlParameter("@comentarios", envio.comentarios));
                parameters.Add(new MySqlParameter("@estatus", envio.estatus));
                parameters.Add(new MySqlParameter("@numeroImpresion", envio.numeroImpresion));
                parameters.Add(new MySqlParameter("@fechaCargado", envio.fechaCargado));
                parameters.Add(new MySqlParameter("@fechaEnRuta", envio.fechaEnRuta));
                parameters.Add(new MySqlParameter("@fechaEntregado", envio.fechaEntregado));
                parameters.Add(new MySqlParameter("@observacionesSalida", envio.observacionesSalida));
                parameters.Add(new MySqlParameter("@observacionesEntrega", envio.observacionesEntrega));
                parameters.Add(new MySqlParameter("@motivoCancelacion", envio.motivoCancelacion));
                parameters.Add(new MySqlParameter("@fechaCancelacion", envio.fechaCancelacion));
                parameters.Add(new MySqlParameter("@usuarioCancelacion", envio.usuarioCancelacion));
                parameters.Add(new MySqlParameter("@usuarioCreacion", envio.usuarioCreacion));
                parameters.Add(new MySqlParameter("@fechaCreacion", envio.fechaCreacion));
                parameters.Add(new MySqlParameter("@usuarioModificacion", envio.usuarioModificacion));
                parameters.Add(new MySqlParameter("@fechaModificacion", envio.fechaModificacion));
                parameters.Add(new MySqlParameter("@fechaProceso", envio.fechaProceso));
                parameters.Add(new MySqlParameter("@fechaBloqueo", envio.fechaBloqueo));
                parameters.Add(new MySqlParameter("@fechaPago", envio.fechaPago));
                parameters.Add(new MySqlParameter("@abonoOriginal", envio.abonoOriginal));
                parameters.Add(new MySqlParameter("@faltanteOriginal", envio.faltanteOriginal));
                parameters.Add(new MySqlParameter("@montoOriginal", envio.montoOriginal));
                parameters.Add(new MySqlParameter("@numeroViaje", envio.numeroViaje));
                // Here the flag is passed as a bool, while entityAdd converts it to 1 or 0.
                parameters.Add(new MySqlParameter("@viajesMultiples", envio.viajesMultiples));

                // The affected-row count is not used. The product step runs either way.
                int num = ExecuteNonQuery(insertEnvio.ToString(), tipoConexion);
            }
            // Products are written only when the list has items, so an empty list never produces
            // an insert with no values.
            if (insertarProductos && envio.productosEnvio != null && envio.productosEnvio.Count() > 0) {
                // The product rows of the shipment are deleted and inserted again in one command.
                // The id is written into the delete as a number, not as a parameter.
                insertProductoEnvio = new StringBuilder(string.Format("delete from {0} where idEnvio={1} ; insert into {0} (idEnvio,idProducto,cantidad,cantidadEnviar,precio,importe,iva,subtotal,descuento,total,atipica,consecutivoPromocion,idIncidenciaCliente,precioCompra,idProductoPromocion,descripcion) values ", Tablas.PRODUCTO_ENVIO, envio.idEnvio));
                List<string> lstProductos = new List<string>();
                parameters = new List<MySqlParameter>();
                int indiceProducto = 0;
                foreach (ProductoRemision prod in envio.productosEnvio) {
                    // Every product's precioCompra is overwritten with this fixed value before
                    // being written. This also changes the caller's product objects.
                    prod.precioCompra = -0.77;
                    lstProductos.Add(string.Format(CultureInfo.InvariantCulture, "({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},@descripcion{15})",
                    envio.idEnvio, prod.idProducto, prod.cantidad, prod.cantidadEnviar, prod.precio, prod.importe, prod.iva, prod.subtotal, prod.descuento,
                    prod.total, prod.atipica, prod.consecutivoPromocion, prod.idIncidenciaCliente, prod.precioCompra, prod.idProductoPromocion, indiceProducto));
                    parameters.Add(new MySqlParameter("@descripcion" + indiceProducto, prod.descripcionAlternativa ?? ""));
                    indiceProducto++;
                }

                insertProductoEnvio.Append(string.Join(",", lstProductos));
                insertProductoEnvio.Append(";");
                ExecuteNonQuery(insertProductoEnvio.ToString(), tipoConexion);
            }

            // Always returns the envio's own id, even if neither step ran or a statement affected
            // no rows.
            return envio.idEnvio;
        }
    }
}
