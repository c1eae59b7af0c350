/*
 * Saves and reads rentals, their product lines and their flow rows in MySQL, using query helpers
 * inherited from RepositorioMaestro. None of those helper calls takes a parameter list. Each runs
 * against whatever the shared parameters field holds at that moment, so every method builds or
 * clears that list just before each query, and a call to obtenerFlujoRenta replaces it. guardar is
 * the main write path: it may fetch a new id and consecutive number, inserts the rental row,
 * inserts all its products in one multi-row statement, and then adds a first-trip flow row if none
 * exists. buscar rebuilds a Renta with its products and first-trip flow, and the other methods
 * change print count, cancellation, payment and flow stage on existing rows.
 */
using System.Collections.Generic;
using Common.Querys;
using Common.Entities;
using Common.ValueObjects;
using System.Data;
using System.Text;
using MySql.Data.MySqlClient;
using Common.Objetos;
using System;
using DataAccess.Contracts;
using Common.Catalogs;
using Common.Cache;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Implements IRepositorioRenta on top of RepositorioMaestro. The generic entityAdd,
    /// entityRemove, entityUpdate and entityList members throw, so callers have to use the
    /// rental-specific methods below.
    /// </summary>
    public class RepositorioRenta : RepositorioMaestro, IRepositorioRenta
    {
        /// <summary>
        /// SQL texts built once in the constructor with table names from Tablas. They hold only
        /// @-placeholders, so every value travels through the shared parameters list.
        /// </summary>
        private StringBuilder insertRenta;
        /// <summary>
        /// Unlike the other fields, this one is rebuilt at the start of every guardar call, because
        /// guardar appends its VALUES tuples to it. Reusing it would stack one call's tuples after
        /// the previous call's.
        /// </summary>
        private StringBuilder insertProductoRenta;
        private StringBuilder selectSecuenciaIdentificador;
        private StringBuilder insertFlujoRemision;
        /// <summary>
        /// Used as an existence check before inserting a flow row. Any row for the id with
        /// numeroViaje 1 blocks the insert, so guardar and registrarFlujo never add a second
        /// first-trip row.
        /// </summary>
        private StringBuilder selectValidarFlujo;
        private StringBuilder selectFlujoRemision;
        private StringBuilder updateNumeroImpresion;
        private StringBuilder updateCancelarRenta;
        private StringBuilder updatePagarRenta;

        public RepositorioRenta()
        {
            // Columns and placeholders run in the same order, 32 of each, and guardar binds one
            // parameter for every placeholder.
            insertRenta = new StringBuilder(String.Format("insert into {0} (idRenta,consecutivo,dias,secciones,tipo,idCliente,idDomicilio,fechaInicio,fechaFin,idSucursal,recibe,estatus,monto,iva,total,impreso,atiende,fechaPago,motivoCancelacion,llaveComprobante,fleteDomingo,pagado,envioExpress,numeroImpresion,usuarioCreacion,fechaCreacion,usuarioCancelacion,fechaCancelacion,comentarios,usuarioPago,sucursalPago,esTransferencia) values (@idRenta,@consecutivo,@dias,@secciones,@tipo,@idCliente,@idDomicilio,@fechaInicio,@fechaFin,@idSucursal,@recibe,@estatus,@monto,@iva,@total,@impreso,@atiende,@fechaPago,@motivoCancelacion,@llaveComprobante,@fleteDomingo,@pagado,@envioExpress,@numeroImpresion,@usuarioCreacion, @fechaCreacion, @usuarioCancelacion, @fechaCancelacion, @comentarios, @usuarioPago, @sucursalPago, @esTransferencia)", Tablas.RENTA));
            // Returns two values in one round trip. consecutivo comes from the database function
            // obtenerSecuencia for the branch. idRenta is @CODIGO_MODELO followed by the first 16
            // characters of the current time, formatted as year, month, day, hour, minute, second
            // and fraction. That is 14 digits of date and time plus the first two fraction digits,
            // which are hundredths of a second because NOW(3) prints its fraction as six digits.
            selectSecuenciaIdentificador = new StringBuilder("select obtenerSecuencia('1',@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idRenta");
            // chofer, checador, idCamion and idSucursalFrente are fixed at -1 rather than bound,
            // so callers cannot set them on insert. The Ruta and Frente cases of updateFlujoPedido
            // are the ones that pass values for them.
            insertFlujoRemision = new StringBuilder(String.Format("insert into {0} (idRemision,estatus,fechaGuardado,fechaImpreso,fechaProceso,fechaCargando,fechaRuta,fechaEntregado,fechaCancelado,chofer,checador,idCamion,usuarioCancelado,motivoCancelacion,fechaClienteLleva,fechaFrente,idSucursalFrente) values (@idRemision,@estatus,@fechaGuardado,@fechaImpreso,@fechaProceso,@fechaCargando,@fechaRuta,@fechaEntregado,@fechaCancelado,-1,-1,-1,@usuarioCancelado,@motivoCancelacion,@fechaClienteLleva,@fechaFrente,-1)", Tablas.FLUJO_REMISION));
            selectValidarFlujo = new StringBuilder(String.Format("select idRemision from {0} where idRemision=@idRemision and numeroViaje=1", Tablas.FLUJO_REMISION));
            // Reads one trip's flow row; obtenerFlujoRenta always binds @numeroViaje to 1.
            selectFlujoRemision = new StringBuilder(@"select 
                idRemision,estatus,fechaGuardado,fechaImpreso,usuarioImpresion,fechaProceso,usuarioProceso,fechaCargando,usuarioCargando,fechaRuta,usuarioRuta,
                observacionSalida,chofer,idCamion,checador,fechaEntregado,usuarioEntregado,observacionEntrega,fechaCancelado,usuarioCancelado,motivoCancelacion,
                usuarioClienteLleva,fechaClienteLleva,usuarioFrente,fechaFrente,idSucursalFrente,numeroViaje,fechaNoEntregado,usuarioNoEntregado,
                observacionNoEntregado from " + Tablas.FLUJO_REMISION + " where idRemision=@idRemision and numeroViaje=@numeroViaje");
            // The counter is read and raised in the same statement, not written from a value the
            // caller holds, and impreso is forced to 1 at the same time.
            updateNumeroImpresion = new StringBuilder(String.Format("update {0} set numeroImpresion=numeroImpresion+1, impreso=1 where idRenta=@idRenta", Tablas.RENTA));
            updateCancelarRenta = new StringBuilder(String.Format("update {0} set motivoCancelacion=@motivoCancelacion, usuarioCancelacion=@usuarioCancelacion, fechaCancelacion=@fechaCancelacion, estatus=@estatus where idRenta=@idRenta", Tablas.RENTA));
            // pagar supplies every value here, including a fechaPago of the current time.
            updatePagarRenta = new StringBuilder(String.Format("update {0} set estatus=@estatus, fechaPago=@fechaPago, pagado=@pagado, usuarioPago=@usuarioPago, sucursalPago=@sucursalPago where idRenta=@idRenta", Tablas.RENTA));
        }

        /// <summary>
        /// Saves a rental and returns a RentaDTO with its id, consecutive and Guardado status. It
        /// returns null when the id lookup yields no row, when the rental or product insert affects
        /// no rows, or when the rental has no positive consecutivo. A tipoConexion other than LOCAL
        /// writes only the rental row and the flow row, using the idRenta and consecutivo already
        /// on renta. Generated values are written back onto the renta object passed in.
        /// </summary>
        public RentaDTO guardar(Renta renta, TipoConexion tipoConexion)
        {
            // Filled and returned only on success; every failure path returns null instead.
            RentaDTO dtoResponse = new RentaDTO();

            insertProductoRenta = new StringBuilder(String.Format("insert into {0} (idRenta,idProducto,cantidad,precio,importe,iva,subtotal,descuento,total,idIncidenciaCliente) values ", Tablas.PRODUCTO_RENTA));
            // A fresh list drops any parameters left over from an earlier call on this repository.
            parameters = new List<MySqlParameter>();

            // A new id is generated only for a rental without one on the local connection. With
            // any other connection, or an existing id, the values on renta are inserted as they
            // are.
            if (renta.idRenta == 0 && tipoConexion == TipoConexion.LOCAL)
            {
                // The sequence is keyed by the logged-in user's branch from UsuarioLoginCache, not
                // by renta.sucursal, which is what the rental row itself stores below.
                parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", renta.CODIGO_MODELO));
                DataTable result = ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), tipoConexion);

                // No row means no id could be produced, so the method stops before inserting
                // anything.
                if (result == null || result.Rows.Count == 0)
                {
                    return null;
                }

                DataRow dr = result.Rows[0];
                // long.Parse needs the CODIGO_MODELO prefix to be digits and the whole value to
                // fit in a long, which has at most 19 digits. With the 16 time digits, a prefix of
                // four or more digits always overflows, and a three-digit one can.
                renta.idRenta = long.Parse(dr["idRenta"].ToString());
                renta.consecutivo = int.Parse(dr["consecutivo"].ToString());
            }

            // Clearing keeps the same list object; the two sequence parameters are not needed for
            // the insert.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idRenta", renta.idRenta));
            parameters.Add(new MySqlParameter("@consecutivo", renta.consecutivo));
            parameters.Add(new MySqlParameter("@dias", renta.dias));
            parameters.Add(new MySqlParameter("@secciones", renta.secciones));
            parameters.Add(new MySqlParameter("@tipo", renta.tipo.idTipo));
            parameters.Add(new MySqlParameter("@idCliente", renta.cliente.idCliente));
            parameters.Add(new MySqlParameter("@idDomicilio", renta.domicilio.idDomicilio));
            parameters.Add(new MySqlParameter("@fechaInicio", renta.fechaInicio));
            parameters.Add(new MySqlParameter("@fechaFin", renta.fechaFin));
            parameters.Add(new MySqlParameter("@idSucursal", renta.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@recibe", renta.recibe));
            parameters.Add(new MySqlParameter("@estatus", renta.estatus));
            parameters.Add(new MySqlParameter("@monto", renta.monto));
            parameters.Add(new MySqlParameter("@iva", renta.iva));
            parameters.Add(new MySqlParameter("@total", renta.total));
            parameters.Add(new MySqlParameter("@impreso", renta.impreso));
            parameters.Add(new MySqlParameter("@atiende", renta.atiende));
            parameters.Add(new MySqlParameter("@fechaPago", renta.fechaPago));
            parameters.Add(new MySqlParameter("@motivoCancelacion", renta.motivoCancelacion));
            parameters.Add(new MySqlParameter("@llaveComprobante", renta.llaveComprobante));
            parameters.Add(new MySqlParameter("@fleteDomingo", renta.fleteDomingo));
            parameters.Add(new MySqlParameter("@pagado", renta.pagado));
            parameters.Add(new MySqlParameter("@envioExpress", renta.envioExpress));
            parameters.Add(new MySqlParameter("@numeroImpresion", renta.numeroImpresion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", renta.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", renta.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", renta.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", renta.fechaCancelacion));
            parameters.Add(new MySqlParameter("@comentarios", renta.comentarios));
            parameters.Add(new MySqlParameter("@usuarioPago", renta.usuarioPago));
            // sucursalPago may be null; the null-conditional then binds a null value instead of
            // throwing.
            parameters.Add(new MySqlParameter("@sucursalPago", renta.sucursalPago?.idSucursal));
            parameters.Add(new MySqlParameter("@esTransferencia", renta.esTransferencia));

            int result1 = -1;
            // The result is taken as an affected-row count. Anything not above zero skips products
            // and the flow and ends in a null return.
            result1 = ExecuteNonQuery(insertRenta.ToString(), tipoConexion, "");

            if (result1 > 0)
            {
                // Product lines are written only on the local connection; other connections get
                // just the header row.
                if (tipoConexion == TipoConexion.LOCAL)
                {
                    List<string> strProductosRenta = new List<string>();
                    int indiceProducto = 0;

                    parameters.Clear();
                    // @idRenta is added once and shared by every tuple. Each product's other
                    // values get the loop index as a suffix, so their names stay unique within the
                    // statement.
                    parameters.Add(new MySqlParameter("@idRenta", renta.idRenta));

                    foreach (ProductoRenta productoRenta in renta.productosRenta)
                    {
                        // For two products the join below yields
                        // (@idRenta,@idProducto0,...,@idIncidenciaCliente0),(@idRenta,@idProducto1,...,@idIncidenciaCliente1).
                        // That binds 9 parameters per product plus the one @idRenta, 19 in all.
                        strProductosRenta.Add(String.Format("(@idRenta,@idProducto{0},@cantidad{0},@precio{0},@importe{0},@iva{0},@subtotal{0},@descuento{0},@total{0},@idIncidenciaCliente{0})", indiceProducto));
                        parameters.Add(new MySqlParameter("@idProducto" + indiceProducto, productoRenta.idProducto));
                        parameters.Add(new MySqlParameter("@cantidad" + indiceProducto, productoRenta.cantidad));
                        parameters.Add(new MySqlParameter("@precio" + indiceProducto, productoRenta.precio));
                        parameters.Add(new MySqlParameter("@importe" + indiceProducto, productoRenta.importe));
                        parameters.Add(new MySqlParameter("@iva" + indiceProducto, productoRenta.iva));
                        parameters.Add(new MySqlParameter("@subtotal" + indiceProducto, productoRenta.subtotal));
                        parameters.Add(new MySqlParameter("@descuento" + indiceProducto, productoRenta.descuento));
                        parameters.Add(new MySqlParameter("@total" + indiceProducto, productoRenta.total));
                        parameters.Add(new MySqlParameter("@idIncidenciaCliente" + indiceProducto, productoRenta.idIncidenciaCliente));
                        indiceProducto++;
                    }

                    insertProductoRenta.Append(String.Join(",", strProductosRenta));
                    insertProductoRenta.Append(";");

                    // All products go in one statement, so result1 now reflects that insert. Zero
                    // affected rows leads to a null return even though the rental row is already
                    // stored.
                    result1 = ExecuteNonQuery(insertProductoRenta.ToString(), tipoConexion, "");
                }
            }

            //Registro el flujo de la renta
            if (renta.consecutivo > 0 && result1 > 0)
            {
                // The flow is recorded only when the rental has a positive consecutivo and the
                // last insert succeeded. A missing renta.flujo is replaced with a new
                // FlujoRemision so its date properties can be read.
                if (renta.flujo == null)
                {
                    renta.flujo = new FlujoRemision();
                }

                // One list serves both the existence check and the insert. selectValidarFlujo
                // reads only @idRemision, and the other parameters are there for
                // insertFlujoRemision.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idRemision", renta.idRenta));
                // The status is always Guardado here, whatever renta.estatus holds. registrarFlujo
                // is the path that records a cancelled status.
                parameters.Add(new MySqlParameter("@estatus", FlujoPedido.Guardado));
                parameters.Add(new MySqlParameter("@fechaGuardado", DateTime.Now));
                parameters.Add(new MySqlParameter("@fechaProceso", renta.flujo.fechaProceso));
                parameters.Add(new MySqlParameter("@fechaImpreso", renta.flujo.fechaImpreso));
                parameters.Add(new MySqlParameter("@fechaCargando", renta.flujo.fechaCargando));
                parameters.Add(new MySqlParameter("@fechaRuta", renta.flujo.fechaRuta));
                parameters.Add(new MySqlParameter("@fechaEntregado", renta.flujo.fechaEntregado));
                // Cancellation date, user and reason come from the rental itself, not from
                // renta.flujo.
                parameters.Add(new MySqlParameter("@fechaCancelado", renta.fechaCancelacion));
                parameters.Add(new MySqlParameter("@usuarioCancelado", renta.usuarioCancelacion));
                parameters.Add(new MySqlParameter("@motivoCancelacion", renta.motivoCancelacion));
                parameters.Add(new MySqlParameter("@fechaClienteLleva", renta.flujo.fechaClienteLleva));
                parameters.Add(new MySqlParameter("@fechaFrente", renta.flujo.fechaFrente));

                // If a first-trip row already exists for this id, the insert is skipped and the
                // success DTO is still returned.
                DataTable dtResult = ExecuteReaderParameters(selectValidarFlujo.ToString(), tipoConexion);
                if (dtResult.Rows.Count == 0)
                {
                    result1 = ExecuteNonQuery(insertFlujoRemision.ToString(), tipoConexion, "");
                }

                dtoResponse.idRenta = renta.idRenta;
                dtoResponse.consecutivo = renta.consecutivo;
                // The response status is Guardado regardless of the status stored in the rental
                // row.
                dtoResponse.estatus = EstatusVentas.Guardado;
                return dtoResponse;
            }
            else
            {
                return null;
            }
        }

        public Renta buscar(RentaDTO rentaDTO, TipoConexion tipoConexion)
        {
            Renta rentaEncontrada = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            parameters.Add(new MySqlParameter("@idRenta", rentaDTO.idRenta));

            if (rentaDTO.consecutivo > 0)
            {
                parameters.Add(new MySqlParameter("@consecutivo", rentaDTO.consecutivo));
            }

            DataTable result = ExecuteReaderParameters(new ConsultaRenta().buscarRenta(rentaDTO).ToString(), tipoConexion);

            // Each column is converted through its string form. A NULL column becomes an empty
            // string, which int.Parse, double.Parse, bool.Parse and Convert.ToDateTime reject with
            // a FormatException. All these columns must therefore hold values; only sucursalPago
            // is checked for blank text.
            if (result != null && result.Rows.Count > 0)
            {
                rentaEncontrada = new Renta();
                DataRow rowRentaEncontrada = result.Rows[0];
                rentaEncontrada.idRenta = long.Parse(rowRentaEncontrada["idRenta"].ToString());
                rentaEncontrada.consecutivo = int.Parse(rowRentaEncontrada["consecutivo"].ToString());
                rentaEncontrada.dias = int.Parse(rowRentaEncontrada["dias"].ToString());
                rentaEncontrada.secciones = int.Parse(rowRentaEncontrada["secciones"].ToString());
                rentaEncontrada.tipo = new CatalogoTipoRemision { idTipo = int.Parse(rowRentaEncontrada["tipo"].ToString()) };
                rentaEncontrada.cliente = new Cliente { idCliente = long.Parse(rowRentaEncontrada["idCliente"].ToString()) };
                rentaEncontrada.domicilio = new Domicilio { idDomicilio = long.Parse(rowRentaEncontrada["idDomicilio"].ToString()) };
                rentaEncontrada.fechaInicio = Convert.ToDateTime(rowRentaEncontrada["fechaInicio"].ToString());
                rentaEncontrada.fechaFin = Convert.ToDateTime(rowRentaEncontrada["fechaFin"].ToString());
                rentaEncontrada.sucursal = new Sucursal { idSucursal = long.Parse(rowRentaEncontrada["idSucursal"].ToString()) };
                rentaEncontrada.recibe = rowRentaEncontrada["recibe"].ToString();
                // The stored integer is cast straight to EstatusVentas; a number with no matching
                // member still gives an enum value, without error.
                rentaEncontrada.estatus = (EstatusVentas)int.Parse(rowRentaEncontrada["estatus"].ToString());
                rentaEncontrada.monto = double.Parse(rowRentaEncontrada["monto"].ToString());
                rentaEncontrada.iva = double.Parse(rowRentaEncontrada["iva"].ToString());
                rentaEncontrada.total = double.Parse(rowRentaEncontrada["total"].ToString());
                // bool.Parse accepts only the text True or False (ignoring case), so these columns
                // must come back from the reader as booleans rather than as numbers.
                rentaEncontrada.impreso = bool.Parse(rowRentaEncontrada["impreso"].ToString());
                rentaEncontrada.atiende = rowRentaEncontrada["atiende"].ToString();
                rentaEncontrada.fechaPago = Convert.ToDateTime(rowRentaEncontrada["fechaPago"].ToString());
                rentaEncontrada.usuarioPago = rowRentaEncontrada["usuarioPago"].ToString();
                rentaEncontrada.motivoCancelacion = rowRentaEncontrada["motivoCancelacion"].ToString();
                rentaEncontrada.llaveComprobante = rowRentaEncontrada["llaveComprobante"].ToString();
                rentaEncontrada.fleteDomingo = bool.Parse(rowRentaEncontrada["fleteDomingo"].ToString());
                rentaEncontrada.pagado = bool.Parse(rowRentaEncontrada["pagado"].ToString());
                rentaEncontrada.envioExpress = bool.Parse(rowRentaEncontrada["envioExpress"].ToString());
                rentaEncontrada.numeroImpresion = int.Parse(rowRentaEncontrada["numeroImpresion"].ToString());
                rentaEncontrada.usuarioCreacion = rowRentaEncontrada["usuarioCreacion"].ToString();
                rentaEncontrada.fechaCreacion = Convert.ToDateTime(rowRentaEncontrada["fechaCreacion"].ToString());
                rentaEncontrada.usuarioCancelacion = rowRentaEncontrada["usuarioCancelacion"].ToString();
                rentaEncontrada.fechaCancelacion = Convert.ToDateTime(rowRentaEncontrada["fechaCancelacion"].ToString());
                rentaEncontrada.comentarios = rowRentaEncontrada["comentarios"].ToString();
                rentaEncontrada.esTransferencia = bool.Parse(rowRentaEncontrada["esTransferencia"].ToString());
                // sucursalPago starts as a branch with id 0 and is replaced only when the column
                // has non-blank text, so callers always get a non-null object here.
                rentaEncontrada.sucursalPago = new Sucursal { idSucursal = 0 };

                if (rowRentaEncontrada["sucursalPago"].ToString().Trim().Length > 0)
                {
                    rentaEncontrada.sucursalPago.idSucursal = long.Parse(rowRentaEncontrada["sucursalPago"].ToString());
                }

                // The product query binds only @idRenta, so the branch and consecutive parameters
                // are cleared first.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idRenta", rentaEncontrada.idRenta));

                DataTable productosRentaDT;
                productosRentaDT = ExecuteReaderParameters(new ConsultaRenta().buscarProductosRenta().ToString(), tipoConexion);
                
                // A rental with no product rows gets an empty list, never null.
                if (productosRentaDT.Rows.Count > 0)
                {
                    List<ProductoRenta> lstProductosRenta = new List<ProductoRenta>();

                    foreach(DataRow prodRenta in productosRentaDT.Rows)
                    {
                        lstProductosRenta.Add(
                            new ProductoRenta
                            {
                                idProductoRenta = int.Parse(prodRenta["idProductoRenta"].ToString()),
                                idProducto = long.Parse(prodRenta["idProducto"].ToString()),
                                cantidad = double.Parse(prodRenta["cantidad"].ToString()),
                                precio = double.Parse(prodRenta["precio"].ToString()),
                                importe = double.Parse(prodRenta["importe"].ToString()),
                                iva = double.Parse(prodRenta["iva"].ToString()),
                                subtotal = double.Parse(prodRenta["subtotal"].ToString()),
                                descuento = double.Parse(prodRenta["descuento"].ToString()),
                                total = double.Parse(prodRenta["total"].ToString()),
                                codigoInterno = prodRenta["codigoInterno"].ToString(),
                                descripcion = prodRenta["descripcion"].ToString(),
                                idIncidenciaCliente = long.Parse(prodRenta["idIncidenciaCliente"].ToString())
                            }
                        );
                    }

                    rentaEncontrada.productosRenta = lstProductosRenta;
                }
                else
                {
                    rentaEncontrada.productosRenta = new List<ProductoRenta>();
                }

                // Called last because it replaces the shared parameters list. Only trip 1 is read;
                // when there is none, renta.flujo keeps whatever the new Renta had.
                FlujoRemision flujoEncontrada = obtenerFlujoRenta(rentaEncontrada.idRenta, tipoConexion);

                if(flujoEncontrada != null)
                {
                    rentaEncontrada.flujo = flujoEncontrada;
                }
            }

            return rentaEncontrada;
        }

        /// <summary>
        /// Reads the flow row for the given id with numeroViaje fixed to 1 and maps it to a
        /// FlujoRemision, or returns null when there is none. It assigns a new shared parameters
        /// list, discarding what a caller had built. Every date column and the chofer, idCamion,
        /// checador and idSucursalFrente ids are parsed without a blank check, so a NULL in any of
        /// them throws.
        /// </summary>
        private FlujoRemision obtenerFlujoRenta(long idRenta, TipoConexion tipoConexion)
        {
            FlujoRemision flujoRemison = null;
            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@idRemision", idRenta));
            this.parameters.Add(new MySqlParameter("@numeroViaje", 1));

            DataTable flujoRemisionDT = this.ExecuteReaderParameters(this.selectFlujoRemision.ToString(), tipoConexion);
            if (flujoRemisionDT.Rows.Count > 0)
            {
                flujoRemison = new FlujoRemision();
                DataRow dr = flujoRemisionDT.Rows[0];
                flujoRemison.idRemision = long.Parse(dr["idRemision"].ToString());
                // Cast without a range check, as with the rental status.
                flujoRemison.estatus = (FlujoPedido)int.Parse(dr["estatus"].ToString());
                flujoRemison.fechaGuardado = Convert.ToDateTime(dr["fechaGuardado"].ToString());
                flujoRemison.fechaImpreso = Convert.ToDateTime(dr["fechaImpreso"].ToString());
                flujoRemison.usuarioImpresion = dr["usuarioImpresion"].ToString();
                flujoRemison.fechaProceso = Convert.ToDateTime(dr["fechaProceso"].ToString());
                flujoRemison.usuarioProceso = dr["usuarioProceso"].ToString();
                flujoRemison.fechaCargando = Convert.ToDateTime(dr["fechaCargando"].ToString());
                flujoRemison.usuarioCargando = dr["usuarioCargando"].ToString();
                flujoRemison.fechaRuta = Convert.ToDateTime(dr["fechaRuta"].ToString());
                flujoRemison.usuarioRuta = dr["usuarioRuta"].ToString();
                flujoRemison.observacionSalida = dr["observacionSalida"].ToString();
                // Only the ids are filled in; these Empleado and Camion objects carry no other
                // loaded data.
                flujoRemison.chofer = new Empleado { idEmpleado = long.Parse(dr["chofer"].ToString()) };
                flujoRemison.camion = new Camion { idCamion = long.Parse(dr["idCamion"].ToString()) };
                flujoRemison.checador = new Empleado { idEmpleado = long.Parse(dr["checador"].ToString()) };
                flujoRemison.fechaEntregado = Convert.ToDateTime(dr["fechaEntregado"].ToString());
                flujoRemison.usuarioEntregado = dr["usuarioEntregado"].ToString();
                flujoRemison.observacionEntrega = dr["observacionEntrega"].ToString();
                flujoRemison.fechaCancelado = Convert.ToDateTime(dr["fechaCancelado"].ToString());
                flujoRemison.usuarioCancelado = dr["usuarioCancelado"].ToString();
                flujoRemison.motivoCancelacion = dr["motivoCancelacion"].ToString();
                flujoRemison.usuarioClienteLleva = dr["usuarioClienteLleva"].ToString();
                flujoRemison.fechaClienteLleva = Convert.ToDateTime(dr["fechaClienteLleva"].ToString());
                flujoRemison.usuarioFrente = dr["usuarioFrente"].ToString();
                flujoRemison.fechaFrente = Convert.ToDateTime(dr["fechaFrente"].ToString());
                flujoRemison.idSucursalFrente = long.Parse(dr["idSucursalFrente"].ToString());
                flujoRemison.numeroViaje = int.Parse(dr["numeroViaje"].ToString());
                flujoRemison.fechaNoEntregado = Convert.ToDateTime(dr["fechaNoEntregado"].ToString());
                flujoRemison.usuarioNoEntregado = dr["usuarioNoEntregado"].ToString();
                flujoRemison.observacionNoEntregado = dr["observacionNoEntregado"].ToString();
            }

            return flujoRemison;
        }

        /// <summary>
        /// Raises a rental's print count. When the caller reports the rental as Guardado, it also
        /// stamps the flow as Impreso with the current time and the printer name. Both statements
        /// always run on the local connection and their results are ignored, so the caller cannot
        /// tell whether a row matched.
        /// </summary>
        public void actualizarNumeroImpresion(long idRenta, string impresora, EstatusVentas estatusRemision)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRenta", idRenta));

            ExecuteNonQuery(updateNumeroImpresion.ToString(), TipoConexion.LOCAL, "");

            // Only a rental reported as Guardado moves its flow to Impreso; calls with any other
            // status change just the counter and the impreso flag.
            if (estatusRemision == EstatusVentas.Guardado)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idRemision", idRenta));
                parameters.Add(new MySqlParameter("@fechaImpreso", DateTime.Now));
                parameters.Add(new MySqlParameter("@impresora", impresora));
                // The parameters bound for this statement are @idRemision, @fechaImpreso and
                // @impresora.
                ExecuteNonQuery(new ConsultaRemision().updateFlujoPedido(FlujoPedido.Impreso, 0).ToString(), TipoConexion.LOCAL, "");
            }
        }

        /// <summary>
        /// Writes the cancellation reason, user, date and status carried on renta to the rental
        /// row. The status is whatever the caller set; it is not forced here. Returns renta.idRenta
        /// whether or not a row was updated, and leaves the flow row untouched.
        /// </summary>
        public long cancelar(Renta renta, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@motivoCancelacion", renta.motivoCancelacion));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", renta.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", renta.fechaCancelacion));
            parameters.Add(new MySqlParameter("@estatus", renta.estatus));
            parameters.Add(new MySqlParameter("@idRenta", renta.idRenta));

            ExecuteNonQuery(updateCancelarRenta.ToString(), tipoConexion, "");
            return renta.idRenta;
        }

        /// <summary>
        /// Moves a flow row to flujoRemision.estatus for the trip given by numeroViaje. The SQL
        /// comes from ConsultaRemision.updateFlujoPedido for that status and trip, and each case
        /// below binds what that status needs. Most cases stamp DateTime.Now on the object as well
        /// as in the parameter, so the returned instance (the one passed in) carries the new time.
        /// </summary>
        public FlujoRemision updateFlujoPedido(FlujoRemision flujoRemision, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", flujoRemision.idRemision));
            parameters.Add(new MySqlParameter("@numeroViaje", flujoRemision.numeroViaje));

            // Guardado, Liquidar and any unlisted status bind only @idRemision and @numeroViaje.
            switch (flujoRemision.estatus)
            {
                case FlujoPedido.Guardado:
                    break;
                case FlujoPedido.Impreso:
                    flujoRemision.fechaImpreso = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaImpreso", flujoRemision.fechaImpreso));
                    parameters.Add(new MySqlParameter("@impresora", flujoRemision.impresora));
                    break;
                case FlujoPedido.Proceso:
                    flujoRemision.fechaProceso = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaProceso", flujoRemision.fechaProceso));
                    break;
                case FlujoPedido.Cargando:
                    flujoRemision.fechaCargando = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaCargando", flujoRemision.fechaCargando));
                    break;
                case FlujoPedido.Ruta:
                    flujoRemision.fechaRuta = DateTime.Now;
                    // Ruta reads members of chofer, checador and camion and calls ToUpper on
                    // observacionSalida, so all four must be non-null. The observation is stored
                    // upper-cased.
                    parameters.Add(new MySqlParameter("@fechaRuta", DateTime.Now));
                    parameters.Add(new MySqlParameter("@chofer", flujoRemision.chofer.idEmpleado));
                    parameters.Add(new MySqlParameter("@checador", flujoRemision.checador.idEmpleado));
                    parameters.Add(new MySqlParameter("@idCamion", flujoRemision.camion.idCamion));
                    parameters.Add(new MySqlParameter("@observacionSalida", flujoRemision.observacionSalida.ToUpper()));
                    parameters.Add(new MySqlParameter("@costoViaje", flujoRemision.camion.costoViaje));
                    break;
                case FlujoPedido.Entregado:
                    flujoRemision.fechaEntregado = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaEntregado", flujoRemision.fechaEntregado));
                    // observacionEntrega must not be null, because ToUpper is called on it; it is
                    // stored upper-cased.
                    parameters.Add(new MySqlParameter("@observacionEntrega", flujoRemision.observacionEntrega.ToUpper()));
                    break;
                case FlujoPedido.Cancelado:
                    flujoRemision.fechaCancelado = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaCancelado", flujoRemision.fechaCancelado));
                    parameters.Add(new MySqlParameter("@motivoCancelacion", flujoRemision.motivoCancelacion));
                    parameters.Add(new MySqlParameter("@usuarioCancelado", flujoRemision.usuarioCancelado));
                    break;
                case FlujoPedido.Liquidar:
                    break;
                case FlujoPedido.ClienteLleva:
                    flujoRemision.fechaClienteLleva = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaClienteLleva", flujoRemision.fechaClienteLleva));
                    break;
                case FlujoPedido.Frente:
                    flujoRemision.fechaFrente = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaFrente", flujoRemision.fechaFrente));
                    parameters.Add(new MySqlParameter("@idSucursalFrente", flujoRemision.idSucursalFrente));
                    break;
                case FlujoPedido.NoEntregado:
                    // No time is stamped in this case: fechaNoEntregado and usuarioNoEntregado are
                    // bound as the caller supplied them.
                    parameters.Add(new MySqlParameter("@fechaNoEntregado", flujoRemision.fechaNoEntregado));
                    parameters.Add(new MySqlParameter("@usuarioNoEntregado", flujoRemision.usuarioNoEntregado));
                    parameters.Add(new MySqlParameter("@observacionNoEntregado", flujoRemision.observacionNoEntregado));
                    break;
                default:
                    break;
            }

            // The row count is not checked; the object is returned even if no flow row matched.
            ExecuteNonQuery(new ConsultaRemision().updateFlujoPedido(flujoRemision.estatus, flujoRemision.numeroViaje).ToString(), tipoConexion, ""); 
            return flujoRemision;
        }

        /// <summary>
        /// Records a payment or its cancellation on the rental row and returns true when at least
        /// one row was affected. pagado becomes 0 only for EstatusVentas.PagoCancelado, so any
        /// other status passed in marks the rental as paid.
        /// </summary>
        public bool pagar(long idRenta, string usuarioPago, long sucursalPago, EstatusVentas estatus, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@estatus", estatus));

            //Si esta cancelando ponerlo como no pagado
            parameters.Add(new MySqlParameter("@pagado", estatus == EstatusVentas.PagoCancelado ? 0 : 1));

            // Set to the current time on a cancellation too, so the column ends up holding the
            // time of the last payment change.
            parameters.Add(new MySqlParameter("@fechaPago", DateTime.Now));
            parameters.Add(new MySqlParameter("@idRenta", idRenta));
            parameters.Add(new MySqlParameter("@usuarioPago", usuarioPago));
            parameters.Add(new MySqlParameter("@sucursalPago", sucursalPago));
                        
            int resultado = ExecuteNonQuery(updatePagarRenta.ToString(), tipoConexion, "");

            if (resultado > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Inserts the first-trip flow row for a rental when none exists and returns it as read
        /// back from the table. It returns null when a row already existed or the insert affected
        /// no rows. A cancelled rental gets a Cancelado row with the rental's cancellation date and
        /// reason, and any other status gets Guardado. renta.flujo is created if null and, on a
        /// cancellation, receives those values, so the caller's object changes.
        /// </summary>
        public FlujoRemision registrarFlujo(Renta renta, TipoConexion tipoConexion)
        {
            FlujoRemision flujo = null;

            parameters = new List<MySqlParameter>();

            if (renta.flujo == null)
            {
                renta.flujo = new FlujoRemision();
            }

            parameters.Add(new MySqlParameter("@idRemision", renta.idRenta));

            if (renta.estatus == EstatusVentas.Cancelado)
            {
                parameters.Add(new MySqlParameter("@estatus", FlujoPedido.Cancelado));
                renta.flujo.fechaCancelado = renta.fechaCancelacion;
                renta.flujo.motivoCancelacion = renta.motivoCancelacion;
            }
            else
            {
                parameters.Add(new MySqlParameter("@estatus", FlujoPedido.Guardado));
            }

            parameters.Add(new MySqlParameter("@fechaGuardado", DateTime.Now));
            parameters.Add(new MySqlParameter("@fechaProceso", renta.flujo.fechaProceso));
            parameters.Add(new MySqlParameter("@fechaImpreso", renta.flujo.fechaImpreso));
            parameters.Add(new MySqlParameter("@fechaCargando", renta.flujo.fechaCargando));
            parameters.Add(new MySqlParameter("@fechaRuta", renta.flujo.fechaRuta));
            parameters.Add(new MySqlParameter("@fechaEntregado", renta.flujo.fechaEntregado));
            parameters.Add(new MySqlParameter("@fechaCancelado", renta.flujo.fechaCancelado));
            // The cancelling user comes from the rental, while date and reason come from
            // renta.flujo, which the Cancelado branch above filled from the rental.
            parameters.Add(new MySqlParameter("@usuarioCancelado", renta.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@motivoCancelacion", renta.flujo.motivoCancelacion));
            parameters.Add(new MySqlParameter("@fechaClienteLleva", renta.flujo.fechaClienteLleva));
            parameters.Add(new MySqlParameter("@fechaFrente", renta.flujo.fechaFrente));

            // Stays 0 when the existence check finds a row, which makes the method return null
            // without reading the existing flow.
            int resulado = 0;

            DataTable dtResult = ExecuteReaderParameters(selectValidarFlujo.ToString(), tipoConexion);
            if (dtResult.Rows.Count == 0)
            {
                resulado = ExecuteNonQuery(insertFlujoRemision.ToString(), tipoConexion, "");
            }

            if(resulado > 0)
            {
                // Reading back returns the stored values, including the -1 ids the insert fixes.
                // obtenerFlujoRenta also replaces the shared parameters list.
                flujo = obtenerFlujoRenta(renta.idRenta, tipoConexion);
            }

            return flujo;
        }

        /// <summary>
        /// Required by the interface but unsupported; guardar is the insert path.
        /// </summary>
        public long entityAdd(Renta renta, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unsupported; a rental is cancelled through cancelar rather than removed.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unsupported; changes go through cancelar, pagar, actualizarNumeroImpresion and
        /// updateFlujoPedido.
        /// </summary>
        public long entityUpdate(Renta renta, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unsupported; single rentals are read with buscar.
        /// </summary>
        public IEnumerable<Renta> entityList()
        {
            throw new NotSupportedException();
        }
    }
}
