/*
 * Reads and writes uniform transfers ("traspasos") and their delivery flow rows in MySQL. Each
 * public method fills the inherited parameters list and then calls ExecuteNonQuery or
 * ExecuteReaderParameters, neither of which takes a parameter list, so the list present at that
 * moment supplies the @ values. Because every method replaces or clears that shared list, the
 * order of calls inside a method matters. guardar inserts the header, then the product lines, then
 * a first flow row through registrarFlujo. buscar rebuilds the header, its paged product lines and
 * one trip's flow. The other methods move a trip's flow through its statuses, copy it to new trip
 * numbers or roll its status back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using MySql.Data.MySqlClient;
using DataAccess.Contracts;
using Common.Entities;
using Common.ValueObjects;
using Common.Objetos;
using Common.Querys;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Repository for TraspasoUniforme. The SQL text is built once per instance, except the product
    /// insert, which guardar rebuilds on every call. The generic entity* members of the contract
    /// throw NotSupportedException, so callers must use the specific methods instead.
    /// </summary>
    public class RepositorioTraspasoUniforme : RepositorioMaestro, IRepositorioTraspasoUniforme
    {
        #region Atributos

        /// <summary>
        /// Header insert for the transfer table. It lists 21 columns with one @ placeholder each,
        /// and guardar adds exactly those 21 parameters.
        /// </summary>
        private StringBuilder insertTraspaso;
        /// <summary>
        /// Multi-row product insert. guardar recreates it on each call because Append changes the
        /// builder in place; reusing it would stack the rows of earlier calls onto the new
        /// statement.
        /// </summary>
        private StringBuilder insertProductoTraspaso;
        /// <summary>
        /// Returns the next consecutive number for a branch together with a generated transfer id.
        /// guardar uses it only for new transfers saved over the Normal connection.
        /// </summary>
        private StringBuilder selectSecuenciaIdentificador;
        /// <summary>
        /// Marks the transfer as printed and adds one to its print counter without reading the
        /// counter first.
        /// </summary>
        private StringBuilder updateNumeroImpresion;
        /// <summary>
        /// Writes the cancellation reason, user, date and the status the caller supplies. This
        /// statement does not force any particular status value.
        /// </summary>
        private StringBuilder updateCancelarTraspaso;
        /// <summary>
        /// Looks up an active transfer for an order number and destination branch.
        /// </summary>
        private StringBuilder selectValidarOrden;
        /// <summary>
        /// Stores the driver, truck and delivery date on the transfer header.
        /// </summary>
        private StringBuilder updateAsignaChofer;
        /// <summary>
        /// Reads one flow row selected by transfer id and trip number.
        /// </summary>
        private StringBuilder selectFlujoTraspaso;
        /// <summary>
        /// Inserts the first flow row of a transfer.
        /// </summary>
        private StringBuilder insertFlujoTraspaso;
        /// <summary>
        /// Sets only the status column of one trip's flow row.
        /// </summary>
        private StringBuilder regresarFlujoTraspaso;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds the SQL text that the instance reuses. Table names come from the Tablas constants
        /// through string.Format, and every value is left as an @ placeholder for the parameters
        /// list.
        /// </summary>
        public RepositorioTraspasoUniforme()
        {
            insertTraspaso = new StringBuilder(string.Format("insert into {0} (idTraspasoUniforme,consecutivo,numeroOrden,idSucursalOrigen,idSucursalDestino,estatus,descuento,monto,iva,total,impreso,numeroImpresion,motivoCancelacion,usuarioCreacion,fechaCreacion,usuarioCancelacion,fechaCancelacion," +
                "usuarioModificacion,fechaModificacion,fechaEntrega,atendio) values (@idTraspasoUniforme,@consecutivo,@numeroOrden,@idSucursalOrigen,@idSucursalDestino,@estatus,@descuento,@monto,@iva,@total,@impreso,@numeroImpresion,@motivoCancelacion,@usuarioCreacion,@fechaCreacion,@usuarioCancelacion,@fechaCancelacion," +
                "@usuarioModificacion,@fechaModificacion,@fechaEntrega,@atendio)", Tablas.TRASPASO_UNIFORME));

            // The id is CODIGO_MODELO followed by the first 16 characters of a timestamp. The
            // pattern %Y%m%d%H%i%s yields 14 digits and %f yields 6 microsecond digits, so the cut
            // keeps the date-time plus hundredths of a second. guardar then parses the result with
            // long.Parse, so the prefix must be numeric and the whole value must fit within long's
            // 19 digits.
            selectSecuenciaIdentificador = new StringBuilder(
                 @"select obtenerSecuencia('36',@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idTraspasoUniforme");

            updateNumeroImpresion = new StringBuilder(string.Format("update {0} set impreso=1, numeroImpresion=numeroImpresion+1 where idTraspasoUniforme=@idTraspasoUniforme", Tablas.TRASPASO_UNIFORME));
            updateCancelarTraspaso = new StringBuilder(string.Format("update {0} set motivoCancelacion=@motivoCancelacion, usuarioCancelacion=@usuarioCancelacion, fechaCancelacion=@fechaCancelacion, estatus=@estatus where idTraspasoUniforme=@idTraspasoUniforme", Tablas.TRASPASO_UNIFORME));
            // The status filter "not in (4)" leaves out transfers with status 4, so any other
            // status counts as an existing transfer for the order.
            selectValidarOrden = new StringBuilder(string.Format("select consecutivo from {0} where numeroOrden=@numeroOrden and idSucursalDestino=@idSucursalDestino and estatus not in (4)", Tablas.TRASPASO_UNIFORME)); //no filtro por la fecha pues el cliente pueda que se tarde en llegar con su traspaso.
            updateAsignaChofer = new StringBuilder(string.Format("update {0} set chofer=@idEmpleado, idCamion=@idCamion, fechaEntrega=@fechaEntrega where idTraspasoUniforme=@idTraspasoUniforme", Tablas.TRASPASO_UNIFORME));
            // ifnull replaces a missing fechaClienteLleva with the server's current time. The
            // mapping code therefore always receives a parseable date in that column.
            selectFlujoTraspaso = new StringBuilder(string.Format("select idTraspaso,estatus,fechaGuardado,fechaImpreso,usuarioImpresion,fechaProceso,usuarioProceso,fechaCargando,usuarioCargando,fechaRuta,usuarioRuta,observacionSalida,chofer,idCamion,checador,fechaEntregado,usuarioEntregado,observacionEntrega,fechaCancelado,usuarioCancelado,motivoCancelacion,numeroViaje,ifnull(fechaClienteLleva,now()) as fechaClienteLleva,usuarioClienteLleva,fechaNoEntregado,usuarioNoEntregado,observacionNoEntregado,costoViaje,viajeCompleto,esFaltante from {0} where idTraspaso=@idTraspasoUniforme and numeroViaje=@numeroViaje", Tablas.FLUJO_TRASPASO));
            // chofer, checador and idCamion are written as the literal -1 rather than as
            // parameters. A new flow row always starts with those values until updateFlujoTraspaso
            // moves it to RUTA.
            insertFlujoTraspaso = new StringBuilder(string.Format("insert into {0} (idTraspaso,estatus,fechaGuardado,fechaImpreso,fechaProceso,fechaCargando,fechaRuta,fechaEntregado,fechaCancelado,chofer,checador,idCamion,usuarioCancelado,motivoCancelacion) values (@idTraspasoUniforme,@estatus,@fechaGuardado,@fechaImpreso,@fechaProceso,@fechaCargando,@fechaRuta,@fechaEntregado,@fechaCancelado,-1,-1,-1,@usuarioCancelado,@motivoCancelacion)", Tablas.FLUJO_TRASPASO));
            // The change is limited to one trip by filtering on both the transfer id and
            // numeroViaje.
            regresarFlujoTraspaso = new StringBuilder(string.Format("update {0} set estatus=@estatus where idTraspaso=@idTraspasoUniforme and numeroViaje=@numeroViaje", Tablas.FLUJO_TRASPASO));

        }
        #endregion

        #region Metodos
        /// <summary>
        /// Guarda un traspaso uniforme.
        /// </summary>
        /// <param name="traspaso">Objeto de tipo TraspasoUniforme.</param>
        /// <returns>TraspasoDTO.</returns>
        public TraspasoDTO guardar(TraspasoUniforme traspaso, TipoConexion tipoConexion)
        {
            // Starts with zeros so that every early exit hands back idTraspaso 0 and consecutivo
            // 0. Callers can read that as "not saved".
            TraspasoDTO traspasoDTO = new TraspasoDTO() { idTraspaso = 0, consecutivo = 0 };
            // Recreated here so that the VALUES tuples appended below are the only ones in the
            // statement.
            insertProductoTraspaso = new StringBuilder(string.Format("insert into {0} (idTraspasoUniforme,idUniforme,cantidad,precio,importe,iva,subtotal,descuento,total) values ", Tablas.UNIFORME_TRASPASO));
            parameters = new List<MySqlParameter>();

            // A new id and consecutivo are generated only when the incoming id is 0 and the
            // connection is Normal. In every other case the id and consecutivo already on the
            // object are inserted as they are.
            if (traspaso.idTraspasoUniforme == 0 && tipoConexion == TipoConexion.Normal)
            {
                // The branch for the sequence comes from the logged-in user's cache and not from
                // the transfer's origin branch.
                parameters.Add(new MySqlParameter("@idSucursal", Common.Cache.UsuarioLoginCache.sucursalActual.idSucursal));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", traspaso.CODIGO_MODELO));
                DataTable dtSecuencia = (DataTable)ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), tipoConexion);
                if (dtSecuencia == null || dtSecuencia.Rows.Count == 0)
                {
                    // If the sequence query returns nothing, the method stops before any insert
                    // and returns the zeroed DTO.
                    return traspasoDTO;
                }
                DataRow drSecuencia = dtSecuencia.Rows[0];
                traspaso.idTraspasoUniforme = long.Parse(drSecuencia["idTraspasoUniforme"].ToString());
                traspaso.consecutivo = int.Parse(drSecuencia["consecutivo"].ToString());
            }
            // Removes @idSucursal and @CODIGO_MODELO so that the header insert sees only its own
            // 21 parameters.
            parameters.Clear();

            #region agregar parametros
            parameters.Add(new MySqlParameter("@idTraspasoUniforme", traspaso.idTraspasoUniforme));
            parameters.Add(new MySqlParameter("@consecutivo", traspaso.consecutivo));
            parameters.Add(new MySqlParameter("@numeroOrden", traspaso.numeroOrden));
            // Both sucursalOrigen and sucursalDestino must be set on the transfer, because their
            // idSucursal is read directly.
            parameters.Add(new MySqlParameter("@idSucursalOrigen", traspaso.sucursalOrigen.idSucursal));
            parameters.Add(new MySqlParameter("@idSucursalDestino", traspaso.sucursalDestino.idSucursal));
            parameters.Add(new MySqlParameter("@estatus", traspaso.estatus));
            parameters.Add(new MySqlParameter("@descuento", traspaso.descuento));
            parameters.Add(new MySqlParameter("@monto", traspaso.monto));
            parameters.Add(new MySqlParameter("@iva", traspaso.iva));
            parameters.Add(new MySqlParameter("@total", traspaso.total));
            parameters.Add(new MySqlParameter("@impreso", traspaso.impreso));
            parameters.Add(new MySqlParameter("@numeroImpresion", traspaso.numeroImpresion));
            parameters.Add(new MySqlParameter("@motivoCancelacion", traspaso.motivoCancelacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", traspaso.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", traspaso.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", traspaso.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", traspaso.fechaCancelacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", traspaso.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", traspaso.fechaModificacion));
            parameters.Add(new MySqlParameter("@fechaEntrega", traspaso.fechaEntrega));
            parameters.Add(new MySqlParameter("@atendio", traspaso.atendio));

            #endregion

            // Inserts the header. Only a positive row count leads on to the product lines and the
            // flow row.
            int filasAfectadas = ExecuteNonQuery(insertTraspaso.ToString(), tipoConexion);

            if (filasAfectadas > 0)
            {
                // Product lines are written only over the Normal connection. With any other
                // connection type, only the header and the flow are saved.
                if (tipoConexion == TipoConexion.Normal)
                {
                    List<string> productos = new List<string>();
                    foreach (UniformeTraspaso item in traspaso.productosTraspaso)
                    {
                        // Writes each line as a literal tuple, in the column order of the insert
                        // above. InvariantCulture keeps the decimal point as '.', so a price of
                        // 12.5 appears as 12.5 and not as 12,5, which would split the tuple into
                        // an extra value. For example, two items become "(id,…),(id,…)" after the
                        // join below.
                        productos.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0},{1},{2},{3},{4},{5},{6},{7},{8})", traspaso.idTraspasoUniforme, item.idUniforme, item.cantidad, item.precio, item.importe, item.iva, item.subtotal, item.descuento, item.total));
                    }
                    insertProductoTraspaso.Append(string.Join(",", productos));
                    insertProductoTraspaso.Append(";");
                    filasAfectadas = ExecuteNonQuery(insertProductoTraspaso.ToString(), tipoConexion);
                }
                // Runs after the product insert because registrarFlujo replaces the parameters
                // list. It also stores the re-read flow row back on the transfer.
                traspaso.flujo = registrarFlujo(traspaso, tipoConexion);
                // The DTO gets its id and consecutivo only after the header insert has succeeded.
                traspasoDTO.idTraspaso = traspaso.idTraspasoUniforme;
                traspasoDTO.consecutivo = traspaso.consecutivo;

            }
            return traspasoDTO;
        }
        /// <summary>
        /// Actualiza el número de impresión en la BD.
        /// </summary>
        /// <param name="idTraspasoUniforme">ID del Traspaso Uniforme.</param>
        public void actualizarNumeroImpresion(long idTraspasoUniforme, string impresora, Common.ValueObjects.EstatusVentas estatusTraspaso)
        {
            // The increment needs only the transfer id.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspasoUniforme", idTraspasoUniforme));

            ExecuteNonQuery(this.updateNumeroImpresion.ToString(), TipoConexion.Normal);
            // The flow row is stamped as printed only for ACTIVO transfers. Reprints of a transfer
            // in any other status change only the header counter.
            if (estatusTraspaso == EstatusVentas.ACTIVO)
            {
                // The flow update uses its own parameter names, @idTraspaso, @fechaImpreso and
                // @impresora, so the header's parameter is cleared first.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idTraspaso", idTraspasoUniforme));
                parameters.Add(new MySqlParameter("@fechaImpreso", DateTime.Now));
                parameters.Add(new MySqlParameter("@impresora", impresora));
                // The SQL for the IMPRESO step is built by ConsultaTraspaso. This method adds
                // nothing to the flow row beyond the three parameters set above.
                ExecuteNonQuery(new ConsultaTraspaso().updateFlujoTraspaso(FlujoPedido.IMPRESO).ToString(), TipoConexion.Normal);
            }
        }
        /// <summary>
        /// Busca un traspaso uniforme.
        /// </summary>
        /// <param name="traspasoDTO">Objeto de tipo TraspasoDTO.</param>
        /// <returns>TraspasoUniforme.</returns>
        public TraspasoUniforme buscar(TraspasoDTO traspasoDTO, TipoConexion tipoConexion)
        {
            TraspasoUniforme traspaso = null;
            parameters = new List<MySqlParameter>();
            // By default the search is limited to the logged-in user's current branch.
            parameters.Add(new MySqlParameter("@idSucursalOrigen", Common.Cache.UsuarioLoginCache.sucursalActual.idSucursal));
            parameters.Add(new MySqlParameter("@idTraspasoUniforme", traspasoDTO.idTraspaso));
            // When the request comes from the board (vieneDeTablero), the cached branch parameter
            // is swapped for the branch carried in the DTO. That lets the search cover a branch
            // other than the user's own.
            if (traspasoDTO.vieneDeTablero)
            {
                MySqlParameter parametroSucu = parameters.Where(x => x.ParameterName == "@idSucursalOrigen").FirstOrDefault();
                parameters.Remove(parametroSucu);
                parameters.Add(new MySqlParameter("@idSucursalOrigen", traspasoDTO.idSucursal));
            }
            // @consecutivo is bound only for positive values. A DTO with consecutivo 0 adds no
            // such parameter.
            if (traspasoDTO.consecutivo > 0)
            {
                parameters.Add(new MySqlParameter("@consecutivo", traspasoDTO.consecutivo));
            }
            DataTable dtTraspaso = (DataTable)ExecuteReaderParameters(new ConsultaTraspaso().buscarTraspasoUniforme(traspasoDTO.idTraspaso).ToString(), tipoConexion);
            // An empty or null result leaves traspaso as null, and that null is what the method
            // returns.
            if (dtTraspaso != null && dtTraspaso.Rows.Count > 0)
            {
                traspaso = new TraspasoUniforme();
                DataRow drTraspaso = dtTraspaso.Rows[0];
                traspaso.idTraspasoUniforme = long.Parse(drTraspaso["idTraspasoUniforme"].ToString());
                traspaso.consecutivo = int.Parse(drTraspaso["consecutivo"].ToString());
                traspaso.numeroOrden = int.Parse(drTraspaso["numeroOrden"].ToString());
                traspaso.sucursalOrigen = new Sucursal() { idSucursal = long.Parse(drTraspaso["idSucursalOrigen"].ToString()) };
                traspaso.sucursalDestino = new Sucursal() { idSucursal = long.Parse(drTraspaso["idSucursalDestino"].ToString()) };
                // The stored integer status is cast straight to EstatusVentas.
                traspaso.estatus = (EstatusVentas)int.Parse(drTraspaso["estatus"].ToString());
                traspaso.descuento = double.Parse(drTraspaso["descuento"].ToString());
                traspaso.monto = double.Parse(drTraspaso["monto"].ToString());
                traspaso.iva = double.Parse(drTraspaso["iva"].ToString());
                traspaso.total = double.Parse(drTraspaso["total"].ToString());
                // bool.Parse needs the column text to be "True" or "False". A column that reads
                // back as "1" would make it throw.
                traspaso.impreso = bool.Parse(drTraspaso["impreso"].ToString());
                traspaso.numeroImpresion = int.Parse(drTraspaso["numeroImpresion"].ToString());
                traspaso.motivoCancelacion = drTraspaso["motivoCancelacion"].ToString();
                traspaso.usuarioCreacion = drTraspaso["usuarioCreacion"].ToString();
                // Every date column is parsed from its text form. A NULL column reads back as an
                // empty string, which Convert.ToDateTime cannot parse.
                traspaso.fechaCreacion = Convert.ToDateTime(drTraspaso["fechaCreacion"].ToString());
                traspaso.usuarioCancelacion = drTraspaso["usuarioCancelacion"].ToString();
                traspaso.fechaCancelacion = Convert.ToDateTime(drTraspaso["fechaCancelacion"].ToString());
                traspaso.usuarioModificacion = drTraspaso["usuarioModificacion"].ToString();
                traspaso.fechaModificacion = Convert.ToDateTime(drTraspaso["fechaModificacion"].ToString());
                traspaso.chofer = new Empleado() { idEmpleado = long.Parse(drTraspaso["chofer"].ToString()) };
                traspaso.camion = new Camion() { idCamion = long.Parse(drTraspaso["idCamion"].ToString()) };
                traspaso.fechaEntrega = Convert.ToDateTime(drTraspaso["fechaEntrega"].ToString());
                traspaso.atendio = drTraspaso["atendio"].ToString();

                // Swaps to the single id parameter that the product query needs.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idTraspasoUniforme", traspaso.idTraspasoUniforme));
                DataTable dtProductos = (DataTable)ExecuteReaderParameters(new ConsultaTraspaso().buscarProductosTraspasoUniforme(traspasoDTO.vieneDeTablero).ToString(), tipoConexion);
                if (dtProductos.Rows.Count > 0)
                {
                    // Splits the lines into pages for printing. numeroFila counts the rows on the
                    // current page, starting at 1.
                    int numeroPagina = 1;
                    int numeroFila = 1;
                    List<UniformeTraspaso> uniformesTraspaso = new List<UniformeTraspaso>();
                    foreach (DataRow drProducto in dtProductos.Rows)
                    {
                        // The page changes when the counter reaches numeroFilasPorPagina, and the
                        // counter then resets to 1. With numeroFilasPorPagina = 3, rows 1–2 land
                        // on page 1, rows 3–4 on page 2 and row 5 on page 3. Each page therefore
                        // holds numeroFilasPorPagina − 1 rows.
                        if (Common.Cache.Mensajes.numeroFilasPorPagina - numeroFila == 0)
                        {
                            numeroFila = 1;
                            numeroPagina++;
                        }
                        uniformesTraspaso.Add(
                            new UniformeTraspaso()
                            {
                                idUniformeTraspaso = int.Parse(drProducto["idUniformeTraspaso"].ToString()),
                                idTraspasoUniforme = long.Parse(drProducto["idTraspasoUniforme"].ToString()),
                                idUniforme = long.Parse(drProducto["idUniforme"].ToString()),
                                cantidad = double.Parse(drProducto["cantidad"].ToString()),
                                precio = double.Parse(drProducto["precio"].ToString()),
                                importe = double.Parse(drProducto["importe"].ToString()),
                                iva = double.Parse(drProducto["iva"].ToString()),
                                subtotal = double.Parse(drProducto["subtotal"].ToString()),
                                descuento = double.Parse(drProducto["descuento"].ToString()),
                                total = double.Parse(drProducto["total"].ToString()),
                                idSucursal = traspaso.sucursalOrigen.idSucursal,
                                descripcion = drProducto["descripcion"].ToString(),
                                codigoInterno = drProducto["codigo"].ToString(),
                                productoReferencia = long.Parse(drProducto["productoReferencia"].ToString()),
                                agrupadorPagina = numeroPagina,
                                cantidadVenta = double.Parse(drProducto["cantidadVenta"].ToString()),
                                peso = double.Parse(drProducto["peso"].ToString())
                            });
                        numeroFila++;
                    }
                    // productosTraspaso is assigned only when at least one product row exists.
                    // Otherwise it keeps whatever the new object holds by default.
                    traspaso.productosTraspaso = uniformesTraspaso;
                }

                // Loads the flow for the trip number in the DTO. This call replaces the parameters
                // list, which is why it runs last.
                FlujoTraspasoUniforme flujo = obtenerFlujoTraspaso(traspaso.idTraspasoUniforme, traspasoDTO.numeroViaje, tipoConexion);
                if (flujo != null)
                {
                    // flujo is set only when a flow row exists for that trip.
                    traspaso.flujo = flujo;
                }
            }
            return traspaso;
        }
        /// <summary>
        /// Cancela un traspaso  uniforme.
        /// </summary>
        /// <param name="traspaso">Objeto de tipo TraspasoUniforme.</param>
        /// <returns>ID del Traspaso Uniforme.</returns>
        public long cancelar(TraspasoUniforme traspaso)
        {
            // The header is updated with the caller's reason, user, date and status.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@motivoCancelacion", traspaso.motivoCancelacion));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", traspaso.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", traspaso.fechaCancelacion));
            parameters.Add(new MySqlParameter("@estatus", traspaso.estatus));
            parameters.Add(new MySqlParameter("@idTraspasoUniforme", traspaso.idTraspasoUniforme));
            // The affected row count is not checked.
            ExecuteNonQuery(updateCancelarTraspaso.ToString(), TipoConexion.Normal);

            // Returns the id that was passed in, whether or not any row was updated.
            return traspaso.idTraspasoUniforme;
        }

        /// <summary>
        /// Returns the consecutivo of the first transfer found for this order and destination, or 0
        /// when there is none. That result lets a caller detect an order that already has a
        /// transfer.
        /// </summary>
        public int validarOrden(long numeroOrden, long idSucursalDestino)
        {
            int traspasoValidacion = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@numeroOrden", numeroOrden));
            parameters.Add(new MySqlParameter("@idSucursalDestino", idSucursalDestino));
            DataTable dtTraspaso = (DataTable)ExecuteReaderParameters(selectValidarOrden.ToString(), TipoConexion.Normal);
            if (dtTraspaso != null && dtTraspaso.Rows.Count > 0)
            {
                traspasoValidacion = int.Parse(dtTraspaso.Rows[0]["consecutivo"].ToString());
            }
            return traspasoValidacion;
        }

        /// <summary>
        /// Sets the driver and truck, stamps the delivery date with the local time, and returns the
        /// affected row count. Both chofer and camion must be non-null on the transfer.
        /// </summary>
        public int asignarChofer(TraspasoUniforme traspaso, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", traspaso.chofer.idEmpleado));
            parameters.Add(new MySqlParameter("@idCamion", traspaso.camion.idCamion));
            parameters.Add(new MySqlParameter("@fechaEntrega", DateTime.Now));
            parameters.Add(new MySqlParameter("@idTraspasoUniforme", traspaso.idTraspasoUniforme));

            return ExecuteNonQuery(updateAsignaChofer.ToString(), tipoConexion);
        }

        /// <summary>
        /// Obtiene el flujo de un traspaso.
        /// </summary>
        public FlujoTraspasoUniforme obtenerFlujoTraspaso(long idTraspasoUniforme, int numeroViaje, TipoConexion tipoConexion)
        {
            // Stays null when no flow row matches, so callers must handle a null result.
            FlujoTraspasoUniforme flujoTraspaso = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspasoUniforme", idTraspasoUniforme));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));

            DataTable dtFlujoTraspasos = (DataTable)ExecuteReaderParameters(this.selectFlujoTraspaso.ToString(), tipoConexion);

            // Only the first row is read, because the transfer id plus trip number selects a
            // single trip.
            if (dtFlujoTraspasos.Rows.Count > 0)
            {
                flujoTraspaso = new FlujoTraspasoUniforme();
                DataRow drFlujoTraspaso = dtFlujoTraspasos.Rows[0];
                flujoTraspaso.idTraspasoUniforme = long.Parse(drFlujoTraspaso["idTraspaso"].ToString());
                // The stored integer status is cast straight to FlujoPedido.
                flujoTraspaso.estatus = (FlujoPedido)int.Parse(drFlujoTraspaso["estatus"].ToString());
                flujoTraspaso.fechaGuardado = Convert.ToDateTime(drFlujoTraspaso["fechaGuardado"].ToString());
                flujoTraspaso.fechaImpreso = Convert.ToDateTime(drFlujoTraspaso["fechaImpreso"].ToString());
                flujoTraspaso.usuarioImpresion = drFlujoTraspaso["usuarioImpresion"].ToString();
                flujoTraspaso.fechaProceso = Convert.ToDateTime(drFlujoTraspaso["fechaProceso"].ToString());
                flujoTraspaso.usuarioProceso = drFlujoTraspaso["usuarioProceso"].ToString();
                flujoTraspaso.fechaCargando = Convert.ToDateTime(drFlujoTraspaso["fechaCargando"].ToString());
                flujoTraspaso.usuarioCargando = drFlujoTraspaso["usuarioCargando"].ToString();
                flujoTraspaso.fechaRuta = Convert.ToDateTime(drFlujoTraspaso["fechaRuta"].ToString());
                flujoTraspaso.usuarioRuta = drFlujoTraspaso["usuarioRuta"].ToString();
                flujoTraspaso.observacionSalida = drFlujoTraspaso["observacionSalida"].ToString();
                flujoTraspaso.chofer = new Empleado() { idEmpleado = long.Parse(drFlujoTraspaso["chofer"].ToString()) };
                flujoTraspaso.camion = new Camion() { idCamion = long.Parse(drFlujoTraspaso["idCamion"].ToString()) };
                flujoTraspaso.checador = new Empleado() { idEmpleado = long.Parse(drFlujoTraspaso["checador"].ToString()) };
                flujoTraspaso.fechaEntregado = Convert.ToDateTime(drFlujoTraspaso["fechaEntregado"].ToString());
                flujoTraspaso.usuarioEntregado = drFlujoTraspaso["usuarioEntregado"].ToString();
                flujoTraspaso.observacionEntrega = drFlujoTraspaso["observacionEntrega"].ToString();
                flujoTraspaso.fechaCancelado = Convert.ToDateTime(drFlujoTraspaso["fechaCancelado"].ToString());
                flujoTraspaso.usuarioCancelado = drFlujoTraspaso["usuarioCancelado"].ToString();
                flujoTraspaso.motivoCancelacion = drFlujoTraspaso["motivoCancelacion"].ToString();
                flujoTraspaso.numeroViaje = int.Parse(drFlujoTraspaso["numeroViaje"].ToString());
                flujoTraspaso.fechaClienteLleva = Convert.ToDateTime(drFlujoTraspaso["fechaClienteLleva"].ToString());
                flujoTraspaso.usuarioClienteLleva = drFlujoTraspaso["usuarioClienteLleva"].ToString();
                flujoTraspaso.fechaNoEntregado = Convert.ToDateTime(drFlujoTraspaso["fechaNoEntregado"].ToString());
                flujoTraspaso.usuarioNoEntregado = drFlujoTraspaso["usuarioNoEntregado"].ToString();
                flujoTraspaso.observacionNoEntregado = drFlujoTraspaso["observacionNoEntregado"].ToString();
                flujoTraspaso.costoViaje = double.Parse(drFlujoTraspaso["costoViaje"].ToString());
                // Only the text "1" counts as a complete trip. Any other value, including an empty
                // column, maps to INCOMPLETA.
                flujoTraspaso.viajeCompleto = drFlujoTraspaso["viajeCompleto"].ToString().Equals("1") ? "COMPLETA" : "INCOMPLETA";
                // Likewise, only "1" marks a trip as a shortfall (FALTANTE); anything else is a
                // regular trip.
                flujoTraspaso.tipoViaje = drFlujoTraspaso["esFaltante"].ToString().Equals("1") ? "FALTANTE" : "VIAJE NORMAL";
            }
            return flujoTraspaso;

        }

        /// <summary>
        /// Obtiene los flujos de un traspaso.
        /// </summary>
        public List<FlujoTraspasoUniforme> obtenerFlujosTraspaso(long idTraspasoUniforme, TipoConexion tipoConexion)
        {
            // Stays null rather than an empty list when the transfer has no flow rows.
            List<FlujoTraspasoUniforme> flujosTraspaso = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspasoUniforme", idTraspasoUniforme));
            // Removes the trip filter by exact text match so that every trip is returned. If that
            // fragment of selectFlujoTraspaso is reworded, the Replace no longer matches, and the
            // query would still expect @numeroViaje.
            string query = this.selectFlujoTraspaso.ToString().Replace(" and numeroViaje=@numeroViaje", "");

            DataTable dtFlujoTraspasos = (DataTable)ExecuteReaderParameters(query, tipoConexion);

            if (dtFlujoTraspasos.Rows.Count > 0)
            {
                flujosTraspaso = new List<FlujoTraspasoUniforme>();
                foreach (DataRow drFlujoTraspaso in dtFlujoTraspasos.Rows)
                {
                    // Each trip is mapped with the same rules as obtenerFlujoTraspaso. This method
                    // also sets abonoOriginal to 0.
                    flujosTraspaso.Add(new FlujoTraspasoUniforme()
                    {
                        idTraspasoUniforme = long.Parse(drFlujoTraspaso["idTraspaso"].ToString()),
                        estatus = (FlujoPedido)int.Parse(drFlujoTraspaso["estatus"].ToString()),
                        fechaGuardado = Convert.ToDateTime(drFlujoTraspaso["fechaGuardado"].ToString()),
                        fechaImpreso = Convert.ToDateTime(drFlujoTraspaso["fechaImpreso"].ToString()),
                        usuarioImpresion = drFlujoTraspaso["usuarioImpresion"].ToString(),
                        fechaProceso = Convert.ToDateTime(drFlujoTraspaso["fechaProceso"].ToString()),
                        usuarioProceso = drFlujoTraspaso["usuarioProceso"].ToString(),
                        fechaCargando = Convert.ToDateTime(drFlujoTraspaso["fechaCargando"].ToString()),
                        usuarioCargando = drFlujoTraspaso["usuarioCargando"].ToString(),
                        fechaRuta = Convert.ToDateTime(drFlujoTraspaso["fechaRuta"].ToString()),
                        usuarioRuta = drFlujoTraspaso["usuarioRuta"].ToString(),
                        observacionSalida = drFlujoTraspaso["observacionSalida"].ToString(),
                        chofer = new Empleado() { idEmpleado = long.Parse(drFlujoTraspaso["chofer"].ToString()) },
                        camion = new Camion() { idCamion = long.Parse(drFlujoTraspaso["idCamion"].ToString()) },
                        checador = new Empleado() { idEmpleado = long.Parse(drFlujoTraspaso["checador"].ToString()) },
                        fechaEntregado = Convert.ToDateTime(drFlujoTraspaso["fechaEntregado"].ToString()),
                        usuarioEntregado = drFlujoTraspaso["usuarioEntregado"].ToString(),
                        observacionEntrega = drFlujoTraspaso["observacionEntrega"].ToString(),
                        fechaCancelado = Convert.ToDateTime(drFlujoTraspaso["fechaCancelado"].ToString()),
                        usuarioCancelado = drFlujoTraspaso["usuarioCancelado"].ToString(),
                        motivoCancelacion = drFlujoTraspaso["motivoCancelacion"].ToString(),
                        numeroViaje = int.Parse(drFlujoTraspaso["numeroViaje"].ToString()),
                        fechaClienteLleva = Convert.ToDateTime(drFlujoTraspaso["fechaClienteLleva"].ToString()),
                        usuarioClienteLleva = drFlujoTraspaso["usuarioClienteLleva"].ToString(),
                        fechaNoEntregado = Convert.ToDateTime(drFlujoTraspaso["fechaNoEntregado"].ToString()),
                        usuarioNoEntregado = drFlujoTraspaso["usuarioNoEntregado"].ToString(),
                        observacionNoEntregado = drFlujoTraspaso["observacionNoEntregado"].ToString(),
                        costoViaje = double.Parse(drFlujoTraspaso["costoViaje"].ToString()),
                        viajeCompleto = drFlujoTraspaso["viajeCompleto"].ToString().Equals("1") ? "COMPLETA" : "INCOMPLETA",
                        abonoOriginal = 0,
                        tipoViaje = drFlujoTraspaso["esFaltante"].ToString().Equals("1") ? "FALTANTE" : "VIAJE NORMAL"
                    });
                }
            }
            return flujosTraspaso;
        }

        /// <summary>
        /// registra flujo de un traspaso.
        /// </summary>
        public FlujoTraspasoUniforme registrarFlujo(TraspasoUniforme traspaso, TipoConexion tipoConexion)
        {
            // Stays null when the insert affects no rows.
            FlujoTraspasoUniforme flujoTraspaso = null;
            parameters = new List<MySqlParameter>();

            // Creates an empty flow object if needed, so the date reads below never dereference
            // null.
            if (traspaso.flujo == null)
            {
                traspaso.flujo = new FlujoTraspasoUniforme();
            }

            parameters.Add(new MySqlParameter("@idTraspasoUniforme", traspaso.idTraspasoUniforme));
            // A cancelled transfer starts its flow as CANCELADO and copies the header's
            // cancellation date and reason into the flow object. Any other transfer starts as
            // INICIADO.
            if (traspaso.estatus == EstatusVentas.CANCELADO)
            {
                parameters.Add(new MySqlParameter("@estatus", FlujoPedido.CANCELADO));
                traspaso.flujo.fechaCancelado = traspaso.fechaCancelacion;
                traspaso.flujo.motivoCancelacion = traspaso.motivoCancelacion;
            }
            else
            {
                parameters.Add(new MySqlParameter("@estatus", FlujoPedido.INICIADO));
            }
            // fechaGuardado always takes the current local time. The other stage dates come from
            // whatever the flow object already holds.
            parameters.Add(new MySqlParameter("@fechaGuardado", DateTime.Now));
            parameters.Add(new MySqlParameter("@fechaProceso", traspaso.flujo.fechaProceso));
            parameters.Add(new MySqlParameter("@fechaImpreso", traspaso.flujo.fechaImpreso));
            parameters.Add(new MySqlParameter("@fechaCargando", traspaso.flujo.fechaCargando));
            parameters.Add(new MySqlParameter("@fechaRuta", traspaso.flujo.fechaRuta));
            parameters.Add(new MySqlParameter("@fechaEntregado", traspaso.flujo.fechaEntregado));
            parameters.Add(new MySqlParameter("@fechaCancelado", traspaso.flujo.fechaCancelado));
            // The cancelling user is taken from the transfer header, not from the flow object.
            parameters.Add(new MySqlParameter("@usuarioCancelado", traspaso.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@motivoCancelacion", traspaso.flujo.motivoCancelacion));

            int filasAfectadas = ExecuteNonQuery(insertFlujoTraspaso.ToString(), tipoConexion);
            if (filasAfectadas > 0)
            {
                // Reads the row back as trip 1, the trip a newly created flow is looked up under.
                flujoTraspaso = this.obtenerFlujoTraspaso(traspaso.idTraspasoUniforme, 1, tipoConexion);
            }
            return flujoTraspaso;

        }

        /// <summary>
        /// actualiza flujo de un traspaso.
        /// </summary>
        public FlujoTraspasoUniforme updateFlujoTraspaso(FlujoTraspasoUniforme flujoTraspaso, TipoConexion tipoConexion)
        {
            // Only the transfer id and trip number are common to every status. Each case below
            // adds the columns its own status changes.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspasoUniforme", flujoTraspaso.idTraspasoUniforme));
            parameters.Add(new MySqlParameter("@numeroViaje", flujoTraspaso.numeroViaje));
            // The status must already hold the target stage. ConsultaTraspaso picks the matching
            // UPDATE text for that status, so the parameters added here must cover its
            // placeholders.
            switch (flujoTraspaso.estatus)
            {
                // INICIADO and VENTA bind nothing beyond the id and trip number.
                case FlujoPedido.INICIADO:
                    //no se registran fechas
                    break;
                case FlujoPedido.IMPRESO:
                    // Most stages stamp the current local time both on the object and in the
                    // parameter. The caller therefore sees the exact value that was stored.
                    flujoTraspaso.fechaImpreso = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaImpreso", flujoTraspaso.fechaImpreso));
                    parameters.Add(new MySqlParameter("@impresora", flujoTraspaso.impresora));
                    break;
                case FlujoPedido.PROCESO:
                    flujoTraspaso.fechaProceso = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaProceso", flujoTraspaso.fechaProceso));
                    break;
                case FlujoPedido.CARGANDO:
                    flujoTraspaso.fechaCargando = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaCargando", flujoTraspaso.fechaCargando));
                    break;
                // Leaving for the route records driver, checker, truck, departure note and the
                // truck's trip cost. chofer, checador, camion and observacionSalida must all be
                // non-null.
                case FlujoPedido.RUTA:
                    flujoTraspaso.fechaRuta = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaRuta", DateTime.Now));
                    parameters.Add(new MySqlParameter("@chofer", flujoTraspaso.chofer.idEmpleado));
                    parameters.Add(new MySqlParameter("@checador", flujoTraspaso.checador.idEmpleado));
                    parameters.Add(new MySqlParameter("@idCamion", flujoTraspaso.camion.idCamion));
                    // Departure notes are stored in upper case.
                    parameters.Add(new MySqlParameter("@observacionSalida", flujoTraspaso.observacionSalida.ToUpper()));
                    parameters.Add(new MySqlParameter("@costoViaje", flujoTraspaso.camion.costoViaje));
                    break;
                case FlujoPedido.ENTREGADO:
                    flujoTraspaso.fechaEntregado = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaEntregado", flujoTraspaso.fechaEntregado));
                    // Delivery notes are stored in upper case as well, so observacionEntrega must
                    // be non-null.
                    parameters.Add(new MySqlParameter("@observacionEntrega", flujoTraspaso.observacionEntrega.ToUpper()));
                    break;
                case FlujoPedido.CANCELADO:
                    flujoTraspaso.fechaCancelado = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaCancelado", flujoTraspaso.fechaCancelado));
                    parameters.Add(new MySqlParameter("@motivoCancelacion", flujoTraspaso.motivoCancelacion));
                    parameters.Add(new MySqlParameter("@usuarioCancelado", flujoTraspaso.usuarioCancelado));
                    break;
                case FlujoPedido.VENTA:
                    break;
                case FlujoPedido.CLIENTELLEVA:
                    flujoTraspaso.fechaClienteLleva = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaClienteLleva", flujoTraspaso.fechaClienteLleva));
                    break;
                // Unlike the other stages, NOENTREGADO stores the date the caller supplies instead
                // of the current time.
                case FlujoPedido.NOENTREGADO:
                    parameters.Add(new MySqlParameter("@fechaNoEntregado", flujoTraspaso.fechaNoEntregado));
                    parameters.Add(new MySqlParameter("@usuarioNoEntregado", flujoTraspaso.usuarioNoEntregado));
                    parameters.Add(new MySqlParameter("@observacionNoEntregado", flujoTraspaso.observacionNoEntregado));
                    break;
            }

            ExecuteNonQuery(new ConsultaTraspaso().updateFlujoTraspaso(flujoTraspaso.estatus).ToString(), tipoConexion);
            // Returns the same object, with the new stage date filled in where the case sets one.
            return flujoTraspaso;
        }
        /// <summary>
        /// obtiene el número de viajes actual de un traspaso.
        /// </summary>
        public int numeroViajesActual(long idTraspasoUniforme, TipoConexion tipoConexion)
        {
            // The default of 1 survives only when no row comes back at all. max() returns one row
            // even for a transfer without flow rows, and that DBNull value reads as an empty
            // string, which int.Parse rejects.
            int numeroViajes = 1;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspasoUniforme", idTraspasoUniforme));
            StringBuilder query = new StringBuilder();
            query.Append(string.Format("select max(numeroViaje) as numeroViaje from {0} where idTraspaso=@idTraspasoUniforme", Tablas.FLUJO_TRASPASO));
            DataTable dtviajes = (DataTable)ExecuteReaderParameters(query.ToString(), tipoConexion);
            if (dtviajes != null && dtviajes.Rows.Count > 0)
            {
                DataRow drViaje = dtviajes.Rows[0];
                numeroViajes = int.Parse(drViaje["numeroViaje"].ToString());
            }
            return numeroViajes;
        }
        /// <summary>
        /// replica el flujo de un traspaso uniforme.
        /// </summary>
        public FlujoTraspasoUniforme replicarFlujo(FlujoTraspasoUniforme flujoTraspaso, bool esFaltante, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspasoUniforme", flujoTraspaso.idTraspasoUniforme));
            // This call replaces the parameters list with one that holds only @idTraspasoUniforme.
            // That is why @esFaltante is added afterwards, to the list that the loop will actually
            // use.
            int numeroViajes = numeroViajesActual(flujoTraspaso.idTraspasoUniforme, tipoConexion);
            // The shortfall flag is bound as 1 or 0 for every trip created below.
            parameters.Add(new MySqlParameter("@esFaltante", esFaltante ? 1 : 0));
            // Creates one copy for each trip number between the current maximum and the target.
            // With a current maximum of 2 and numeroViaje 4, the loop runs for 3 and then 4. When
            // the target is not above the maximum, nothing runs.
            for (int numero = numeroViajes + 1; numero <= flujoTraspaso.numeroViaje; numero++)
            {
                ExecuteNonQuery(new ConsultaTraspaso().replicarFlujo(numero).ToString(), tipoConexion);
            }
            // Returns the input object unchanged. The new trip rows are not read back.
            return flujoTraspaso;
        }

        /// <summary>
        /// regresa el estatus del flujo traspaso uniforme.
        /// </summary>
        public int regresarFlujoTraspasos(long idTraspasoUniforme, FlujoPedido estatus, int numeroViaje, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspasoUniforme", idTraspasoUniforme));
            // The status is bound as its integer value, matching how obtenerFlujoTraspaso casts it
            // back.
            parameters.Add(new MySqlParameter("@estatus", (int)estatus));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));
            int filasAfectadas = ExecuteNonQuery(regresarFlujoTraspaso.ToString(), tipoConexion);
            // Returns the affected row count. 0 means no flow row matched that transfer and trip.
            return filasAfectadas;
        }
        #endregion

        #region No soportados
        /// <summary>
        /// Adding a transfer through the generic contract is rejected; guardar is the method that
        /// inserts.
        /// </summary>
        public long entityAdd(TraspasoUniforme entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Listing all transfers is not supported by this repository.
        /// </summary>
        public IEnumerable<TraspasoUniforme> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removal through the generic contract always throws.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Generic updates always throw; cancelar, asignarChofer and the flow methods each change
        /// specific columns instead.
        /// </summary>
        public long entityUpdate(TraspasoUniforme entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Generating a transfer from an id is not supported here and always throws.
        /// </summary>
        public int generarTraspaso(long idTraspaso)
        {
            throw new NotSupportedException();
        }
        #endregion

    }
}
