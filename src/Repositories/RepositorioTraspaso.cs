/*
 * Stores and reads stock transfers between branches in MySQL: a header row, its product rows, and
 * one or more workflow rows per delivery trip that record status dates, driver, truck and checker.
 * Every query gets its values through the inherited parameters list, which each method rebuilds
 * just before calling the base executor. A helper that runs in between (registrarFlujo inside
 * guardar, obtenerFlujoTraspaso inside buscar, numeroViajesActual inside replicarFlujo) therefore
 * leaves its own list for whatever runs next. Saving writes the header, then the products (local
 * connection only), then the first workflow row, which is read back as trip 1. Reading loads the
 * header, the products grouped into print pages, one trip's workflow and a trip summary. Other
 * calls move a trip through its statuses, add trips, or set a trip's status back.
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
using System.Drawing;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    /// <summary>
    /// The parameters list and the ExecuteReaderParameters and ExecuteNonQuery calls come from
    /// RepositorioMaestro. Each instance has one list, and every method rebuilds it. The values a
    /// statement runs with are the ones set by whichever method touched the list last.
    /// </summary>
    public class RepositorioTraspaso : RepositorioMaestro, IRepositorioTraspaso
    {
        /// <summary>
        /// SQL text built once in the constructor and reused on every call. Table names come from
        /// Tablas, and values come from @ placeholders.
        /// </summary>
        StringBuilder insertTraspaso;
        /// <summary>
        /// The constructor does not set this one. guardar rebuilds it on each call because the
        /// VALUES list it appends grows with the number of products.
        /// </summary>
        StringBuilder insertProductoTraspaso;
        /// <summary>
        /// Still holds a {0} after construction. guardar fills it with the sequence key passed to
        /// obtenerSecuencia.
        /// </summary>
        StringBuilder selectSecuenciaIdentificador;
        StringBuilder updateNumeroImpresion;
        StringBuilder updateCancelarTraspaso;
        StringBuilder selectValidarOrden;
        StringBuilder updateAsignaChofer;
        StringBuilder selectFlujoTraspaso;
        StringBuilder insertFlujoTraspaso;
        /// <summary>
        /// Sets one trip's workflow row to a given status; used by regresarFlujoTraspasos.
        /// </summary>
        StringBuilder regresarFlujoTraspaso;

        /// <summary>
        /// Builds the fixed SQL strings. Each is formatted with its table name once here, so only
        /// the @ placeholders vary per call.
        /// </summary>
        public RepositorioTraspaso()
        {
            insertTraspaso = new StringBuilder(String.Format("insert into {0} (idTraspaso,consecutivo,numeroOrden,idSucursalOrigen,idSucursalDestino,estatus,descuento,monto,iva,total,impreso,numeroImpresion,motivoCancelacion,usuarioCreacion,fechaCreacion,usuarioCancelacion,fechaCancelacion,usuarioModificacion,fechaModificacion,fechaEntrega,atendio,tipo) values (@idTraspaso,@consecutivo,@numeroOrden,@idSucursalOrigen,@idSucursalDestino,@estatus,@descuento,@monto,@iva,@total,@impreso,@numeroImpresion,@motivoCancelacion,@usuarioCreacion,@fechaCreacion,@usuarioCancelacion,@fechaCancelacion,@usuarioModificacion,@fechaModificacion,@fechaEntrega,@atendio,@tipo)", Tablas.TRASPASO));
            // Passing the literal "{0}" as the argument leaves the placeholder in place for a
            // second String.Format in guardar. The generated id is @CODIGO_MODELO followed by the
            // first 16 characters of NOW(3) formatted as date and time with microseconds. That is
            // 14 digits of date and time plus the first 2 of the 6 microsecond digits.
            selectSecuenciaIdentificador = new StringBuilder(String.Format("select obtenerSecuencia('{0}',@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idTraspaso", "{0}"));
            updateNumeroImpresion = new StringBuilder(String.Format("update {0} set impreso=1, numeroImpresion=numeroImpresion+1 where idTraspaso=@idTraspaso", Tablas.TRASPASO));
            updateCancelarTraspaso = new StringBuilder(String.Format("update {0} set motivoCancelacion=@motivoCancelacion, usuarioCancelacion=@usuarioCancelacion, fechaCancelacion=@fechaCancelacion, estatus=@estatus where idTraspaso=@idTraspaso", Tablas.TRASPASO));
            // Matches transfers with the same order number and destination branch, leaving out
            // rows whose estatus is 4. validarOrden reads the consecutivo of the first match.
            selectValidarOrden = new StringBuilder(String.Format("select consecutivo from {0} where numeroOrden=@numeroOrden and idSucursalDestino=@idSucursalDestino and estatus not in (4)",Tablas.TRASPASO));
            updateAsignaChofer = new StringBuilder(String.Format("update {0} set chofer=@idEmpleado, idCamion=@idCamion, fechaEntrega=@fechaEntrega where idTraspaso=@idTraspaso", Tablas.TRASPASO));
            // fechaClienteLleva falls back to the current time when null, so its date conversion
            // in the readers always gets a value. obtenerFlujosTraspaso removes the trailing
            // numeroViaje filter by its exact text, so that clause must keep this wording.
            selectFlujoTraspaso = new StringBuilder(string.Format("select idTraspaso,estatus,fechaGuardado,fechaImpreso,usuarioImpresion,fechaProceso,usuarioProceso,fechaCargando,usuarioCargando,fechaRuta,usuarioRuta,observacionSalida,chofer,idCamion,checador,fechaEntregado,usuarioEntregado,observacionEntrega,fechaCancelado,usuarioCancelado,motivoCancelacion,numeroViaje,ifnull(fechaClienteLleva,now()) as fechaClienteLleva,usuarioClienteLleva,fechaNoEntregado,usuarioNoEntregado,observacionNoEntregado,costoViaje,viajeCompleto,esFaltante,areaAsignada from {0} where idTraspaso=@idTraspaso and numeroViaje=@numeroViaje", Tablas.FLUJO_TRASPASO));
            // chofer, checador and idCamion start as -1. This insert sets no numeroViaje.
            insertFlujoTraspaso = new StringBuilder(String.Format("insert into {0} (idTraspaso,estatus,fechaGuardado,fechaImpreso,fechaProceso,fechaCargando,fechaRuta,fechaEntregado,fechaCancelado,chofer,checador,idCamion,usuarioCancelado,motivoCancelacion) values (@idTraspaso,@estatus,@fechaGuardado,@fechaImpreso,@fechaProceso,@fechaCargando,@fechaRuta,@fechaEntregado,@fechaCancelado,-1,-1,-1,@usuarioCancelado,@motivoCancelacion)",Tablas.FLUJO_TRASPASO));
            regresarFlujoTraspaso = new StringBuilder(string.Format("update {0} set estatus=@estatus where idTraspaso=@idTraspaso and numeroViaje=@numeroViaje",Tablas.FLUJO_TRASPASO));
        }

        /// <summary>
        /// Inserts a transfer header, its products and its first workflow row. Returns a
        /// TraspasoDTO with the id and consecutivo, which stay 0 when the id lookup returns nothing
        /// or the header insert affects no rows. A new id is generated only for idTraspaso 0 on the
        /// local connection; otherwise the caller's id and consecutivo are inserted as given. The
        /// passed traspaso also receives its new id, consecutivo and flujo.
        /// </summary>
        public TraspasoDTO guardar(Traspaso traspaso, TipoConexion tipoConexion)
        {
            TraspasoDTO traspasoDTO = new TraspasoDTO();
            traspasoDTO.idTraspaso = 0;
            traspasoDTO.consecutivo = 0;
            traspasoDTO.tipo = traspaso.tipo;

            // Rebuilt on every call so product tuples from an earlier save are not appended again.
            insertProductoTraspaso = new StringBuilder(String.Format("insert into {0} (idTraspaso,idProducto,cantidad,precio,importe,iva,subtotal,descuento,total) values ", Tablas.PRODUCTO_TRASPASO));
            parameters = new List<MySqlParameter>();

            int result;

            //Si es un nuevo registro, recuperamos el consecutivo y el identificador
            if (traspaso.idTraspaso == 0 && tipoConexion == TipoConexion.LOCAL)
            {
                // The sequence is taken for the logged-in user's branch, not for the transfer's
                // origin branch.
                parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", traspaso.CODIGO_MODELO));

                // Fills the {0} kept by the constructor. REGRESO transfers use key "44" and all
                // others use "4", so the two kinds are numbered under different sequence keys.
                String cadena = String.Format(selectSecuenciaIdentificador.ToString(), "4");

                if(traspaso.tipo == TipoTraspaso.REGRESO)
                {
                    cadena = String.Format(selectSecuenciaIdentificador.ToString(), "44");
                }

                DataTable dtMax = base.ExecuteReaderParameters(cadena, tipoConexion);

                // Without a row no id exists, so nothing is inserted and the zero DTO is returned.
                if (dtMax == null || dtMax.Rows.Count == 0)
                {
                    return traspasoDTO;
                }

                DataRow rowMax = dtMax.Rows[0];

                // idTraspaso comes back as text from CONCAT and is parsed into a long here.
                traspaso.idTraspaso = Int64.Parse(rowMax["idTraspaso"].ToString());
                traspaso.consecutivo = Int32.Parse(rowMax["consecutivo"].ToString());

            }          

            // The list is cleared rather than recreated. The sequence values are dropped, and the
            // @idTraspaso added next stays in the list for the product insert below.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idTraspaso", traspaso.idTraspaso));
            parameters.Add(new MySqlParameter("@consecutivo", traspaso.consecutivo));
            parameters.Add(new MySqlParameter("@numeroOrden", traspaso.numeroOrden));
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
            parameters.Add(new MySqlParameter("@tipo", traspaso.tipo));

            // result is the number of affected rows. Products and workflow are written only when
            // the header went in.
            result = base.ExecuteNonQuery(insertTraspaso.ToString(), tipoConexion);

            if(result > 0)
            {
                // Products are written only on the local connection. For any other connection,
                // only the header and the workflow row are inserted.
                if (tipoConexion == TipoConexion.LOCAL)
                {
                    List<String> productos = new List<String>();
                    int indice = 0;
                    foreach (var item in traspaso.productosTraspaso)
                    {
                        // Each product adds one tuple whose placeholders carry its index, and all
                        // tuples share the header's @idTraspaso. With two products the SQL ends in
                        // (@idTraspaso,@pIdProducto0,...,@pTotal0),(@idTraspaso,@pIdProducto1,...,@pTotal1);
                        // and the list holds the 22 header values plus 8 per product.
                        productos.Add(String.Format("(@idTraspaso,@pIdProducto{0},@pCantidad{0},@pPrecio{0},@pImporte{0},@pIva{0},@pSubtotal{0},@pDescuento{0},@pTotal{0})", indice));
                        parameters.Add(new MySqlParameter("@pIdProducto" + indice, item.idProducto));
                        parameters.Add(new MySqlParameter("@pCantidad" + indice, item.cantidad));
                        parameters.Add(new MySqlParameter("@pPrecio" + indice, item.precio));
                        parameters.Add(new MySqlParameter("@pImporte" + indice, item.importe));
                        parameters.Add(new MySqlParameter("@pIva" + indice, item.iva));
                        parameters.Add(new MySqlParameter("@pSubtotal" + indice, item.subtotal));
                        parameters.Add(new MySqlParameter("@pDescuento" + indice, item.descuento));
                        parameters.Add(new MySqlParameter("@pTotal" + indice, item.total));
                        indice++;
                    }

                    insertProductoTraspaso.Append(String.Join(",", productos));
                    insertProductoTraspaso.Append(";");

                    // A single multi-row insert covers all products. Its result replaces the
                    // header's and is not checked before continuing.
                    result = base.ExecuteNonQuery(insertProductoTraspaso.ToString(), tipoConexion);
                }

                // registrarFlujo replaces the parameters list, so this call must stay after the
                // product insert. It sets traspaso.flujo itself, and this line then overwrites it
                // with the row read back, which is null when that insert affected nothing.
                traspaso.flujo = registrarFlujo(traspaso, tipoConexion);

                // Reached only when the header insert affected rows.
                traspasoDTO.idTraspaso = traspaso.idTraspaso;
                traspasoDTO.consecutivo = traspaso.consecutivo;
                
            }
            return traspasoDTO;
        }

        /// <summary>
        /// Marks a transfer as printed and counts the print, always on the local connection. Only
        /// when the caller passes GUARDADO does the trip's workflow also move to GENERADO, with the
        /// print time and printer. Otherwise only the counter changes.
        /// </summary>
        public void actualizarNumeroImpresion(long idTraspaso, String impresora, FlujoPedido estatusTraspaso, int numeroViaje)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspaso", idTraspaso));
            // Sets impreso to 1 and raises numeroImpresion by one on every call: 0 becomes 1 on
            // the first print, 1 becomes 2 on a reprint.
            base.ExecuteNonQuery(updateNumeroImpresion.ToString(), TipoConexion.LOCAL);

            if (estatusTraspaso == FlujoPedido.GUARDADO)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idTraspaso", idTraspaso));
                parameters.Add(new MySqlParameter("@fechaImpreso", DateTime.Now));
                parameters.Add(new MySqlParameter("@impresora", impresora));
                parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));
                // ConsultaTraspaso builds the statement for GENERADO, and it runs with the four
                // values added just above.
                base.ExecuteNonQuery(new ConsultaTraspaso().updateFlujoTraspaso(FlujoPedido.GENERADO).ToString(), TipoConexion.LOCAL);
            }
        }

        /// <summary>
        /// Loads one transfer with its products, one trip's workflow and a trip summary, or returns
        /// null when the header query finds no row. Filters come from the DTO: order number with
        /// its branch, the board's branch, and consecutivo when it is positive.
        /// </summary>
        public Traspaso buscar(TraspasoDTO traspasoDTO, TipoConexion tipoConexion)
        {
            Traspaso traspaso = null;

            parameters = new List<MySqlParameter>();

            // The branch filter defaults to the logged-in user's branch. An order-number search or
            // a board view uses the DTO's idSucursal instead.
            Int64 idSucursal = UsuarioLoginCache.sucursalActual.idSucursal;

            if (traspasoDTO.numeroOrden > 0)
            {
                idSucursal = traspasoDTO.idSucursal;

                parameters.Add(new MySqlParameter("@numeroOrden", traspasoDTO.numeroOrden));
            }

            parameters.Add(new MySqlParameter("@idSucursalOrigen", idSucursal));

            parameters.Add(new MySqlParameter("@idTraspaso", traspasoDTO.idTraspaso));
            parameters.Add(new MySqlParameter("@tipo", (int)traspasoDTO.tipo));

            //si la consulta es desde un tablero
            if (traspasoDTO.vieneDeTablero)
            {
                // The existing @idSucursalOrigen entry is removed first, so the list holds that
                // name only once, with the DTO's branch.
                MySqlParameter parametroSucursal = this.parameters.Where(x => x.ParameterName == "@idSucursalOrigen").FirstOrDefault();
                this.parameters.Remove(parametroSucursal);

                this.parameters.Add(new MySqlParameter("@idSucursalOrigen", traspasoDTO.idSucursal));
            }

            if (traspasoDTO.consecutivo > 0)
            {
                parameters.Add(new MySqlParameter("@consecutivo", traspasoDTO.consecutivo));
            }

            // The SQL text depends on the id and order number passed. The header is read from the
            // first row only.
            DataTable dt = base.ExecuteReaderParameters(new ConsultaTraspaso().buscarTraspaso(traspasoDTO.idTraspaso,traspasoDTO.numeroOrden).ToString(), tipoConexion);

            if(dt != null && dt.Rows.Count > 0)
            {
                traspaso = new Traspaso();

                DataRow row = dt.Rows[0];

                // Every column is read through ToString and parsed back into its type.
                traspaso.idTraspaso = Int64.Parse(row["idTraspaso"].ToString());
                traspaso.consecutivo = Int32.Parse(row["consecutivo"].ToString());
                traspaso.numeroOrden = Int32.Parse(row["numeroOrden"].ToString());
                traspaso.sucursalOrigen = new Sucursal { idSucursal = Int64.Parse(row["idSucursalOrigen"].ToString()) };
                traspaso.sucursalDestino = new Sucursal { idSucursal = Int64.Parse(row["idSucursalDestino"].ToString()) };
                traspaso.estatus = (EstatusVentas)Int32.Parse(row["estatus"].ToString());
                traspaso.descuento = Double.Parse(row["descuento"].ToString());
                traspaso.monto = Double.Parse(row["monto"].ToString());
                traspaso.iva = Double.Parse(row["iva"].ToString());
                traspaso.total = Double.Parse(row["total"].ToString());
                traspaso.impreso = Boolean.Parse(row["impreso"].ToString());
                traspaso.numeroImpresion = Int32.Parse(row["numeroImpresion"].ToString());
                traspaso.motivoCancelacion = row["motivoCancelacion"].ToString();
                traspaso.usuarioCreacion = row["usuarioCreacion"].ToString();
                traspaso.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                traspaso.usuarioCancelacion = row["usuarioCancelacion"].ToString();
                traspaso.fechaCancelacion = Convert.ToDateTime(row["fechaCancelacion"].ToString());
                traspaso.usuarioModificacion = row["usuarioModificacion"].ToString();
                traspaso.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                traspaso.chofer = new Empleado { idEmpleado = Int64.Parse(row["chofer"].ToString()) };
                traspaso.camion = new Camion { idCamion = Int64.Parse(row["idCamion"].ToString()) };
                traspaso.fechaEntrega = Convert.ToDateTime(row["fechaEntrega"].ToString());
                traspaso.atendio = row["atendio"].ToString();
                traspaso.tipo = (TipoTraspaso)Int32.Parse(row["tipo"].ToString());

                // Drops the header filters; the product query runs with @idTraspaso only.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idTraspaso", traspaso.idTraspaso));

                // The board flag selects which product query text ConsultaTraspaso returns.
                DataTable dtProductos = base.ExecuteReaderParameters(new ConsultaTraspaso().buscarProductosTraspaso(traspasoDTO.vieneDeTablero).ToString(), tipoConexion);

                if (dtProductos.Rows.Count > 0)
                {
                    Int32 pagina = 1;
                    Int32 numeroFila = 1;
                    List<ProductoTraspaso> productosTraspaso = new List<ProductoTraspaso>();

                    foreach (DataRow rowProducto in dtProductos.Rows)
                    {
                        // Groups rows into print pages of numeroFilasPorPagina - 1 rows. With 10
                        // per page, rows 1-9 get page 1. On row 10, numeroFila has reached 10, so
                        // it resets to 1 and rows 10-18 get page 2.
                        if (Mensajes.numeroFilasPorPagina - numeroFila == 0)
                        {
                            numeroFila = 1;
                            pagina++;
                        }

                        productosTraspaso.Add(new ProductoTraspaso
                        {
                            idProductoTraspaso = Int32.Parse(rowProducto["idProductoTraspaso"].ToString()),
                            idTraspaso = Int64.Parse(rowProducto["idTraspaso"].ToString()),
                            idProducto = Int64.Parse(rowProducto["idProducto"].ToString()),
                            cantidad = Double.Parse(rowProducto["cantidad"].ToString()),
                            precio = Double.Parse(rowProducto["precio"].ToString()),
                            importe = Double.Parse(rowProducto["importe"].ToString()),
                            iva = Double.Parse(rowProducto["iva"].ToString()),
                            subtotal = Double.Parse(rowProducto["subtotal"].ToString()),
                            descuento = Double.Parse(rowProducto["descuento"].ToString()),
                            total = Double.Parse(rowProducto["total"].ToString()),
                            idSucursal = traspaso.sucursalOrigen.idSucursal,
                            descripcion = rowProducto["descripcion"].ToString(),
                            codigoInterno = rowProducto["codigoInterno"].ToString(),
                            productoReferencia = Int64.Parse(rowProducto["productoReferencia"].ToString()),
                            agrupadorPagina = pagina,
                            cantidadVenta = Double.Parse(rowProducto["cantidadVenta"].ToString()),
                            peso = Double.Parse(rowProducto["peso"].ToString())
                        });

                        numeroFila++;

                    }

                    traspaso.productosTraspaso = productosTraspaso;
                }

                // Reads the workflow for the trip named in the DTO. This call replaces parameters
                // with @idTraspaso and @numeroViaje, and the trip summary query below runs with
                // that list, so these two reads must stay in this order.
                FlujoTraspaso flujoTraspaso = obtenerFlujoTraspaso(traspaso.idTraspaso,traspasoDTO.numeroViaje, tipoConexion);

                if(flujoTraspaso != null)
                {
                    traspaso.flujo = flujoTraspaso;
                }

                // Default used when the summary query returns no row.
                traspaso.numeroDeViajes = 1;

                // The row it returns supplies numeroDeViajes and cuantosEntregados, read below.
                DataTable dtflujoTraspaso = base.ExecuteReaderParameters(new ConsultaTraspaso().buscarNumeroFlujosTraspasoNew(Tablas.FLUJO_TRASPASO).ToString(), tipoConexion);
                

                if (dtflujoTraspaso != null && dtflujoTraspaso.Rows.Count > 0)
                {
                    row = dtflujoTraspaso.Rows[0];
                    int totalViajes = Int32.Parse(row["numeroDeViajes"].ToString());
                    int cuantosEntregados = Int32.Parse(row["cuantosEntregados"].ToString());
                    traspaso.numeroDeViajes = totalViajes;
                    traspaso.viajesEntregados = "";
                    

                    // The label and colour are set only when there is more than one trip. With one
                    // trip, the label stays empty and the colour is left as it was.
                    if (totalViajes > 1)
                    {
                        // Pending is the absolute difference: 1 of 3 delivered gives " - [ 1
                        // entregados 2 pendientes ]".
                        traspaso.viajesEntregados = String.Format(" - [ {0} entregados {1} pendientes ]", cuantosEntregados, Math.Abs(cuantosEntregados - totalViajes));
                        //-asignamos un color a la columna de entregados tomando en cuenta el 25% de entregados segun el total de viajes
                        double resultadoPorcentaje = (cuantosEntregados * 100) / totalViajes;
                        // The multiplication and division use integers, so the percentage is
                        // truncated before it becomes a double. 1 of 3 gives 33 (DarkOrange), 3 of
                        // 4 gives 75 (GreenYellow), 4 of 4 gives 100 (DarkSeaGreen), and 0
                        // delivered gives IndianRed.
                        if (resultadoPorcentaje < 25)
                        {
                            traspaso.colorEntregados = Color.IndianRed;
                        }
                        else if (resultadoPorcentaje >= 25 &&
                            resultadoPorcentaje < 50)
                        {
                            traspaso.colorEntregados = Color.DarkOrange;
                        }
                        else if (resultadoPorcentaje >= 50 &&
                            resultadoPorcentaje < 75)
                        {
                            traspaso.colorEntregados = Color.Yellow;
                        }
                        else if (resultadoPorcentaje >= 75 &&
                            resultadoPorcentaje < 100)
                        {
                            traspaso.colorEntregados = Color.GreenYellow;
                        }
                        else
                        {
                            traspaso.colorEntregados = Color.DarkSeaGreen;
                        }
                    }
                }

            }

            return traspaso;
        }

        /// <summary>
        /// Writes the cancellation reason, user, date and the status the caller already set onto
        /// the header, always on the local connection. Returns the given id whether or not a row
        /// changed. Workflow rows are not touched here; updateFlujoTraspaso with CANCELADO writes
        /// the cancellation fields on a trip.
        /// </summary>
        public Int64 cancelar(Traspaso traspaso)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@motivoCancelacion", traspaso.motivoCancelacion));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", traspaso.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", traspaso.fechaCancelacion));
            parameters.Add(new MySqlParameter("@estatus", traspaso.estatus));
            parameters.Add(new MySqlParameter("@idTraspaso", traspaso.idTraspaso));

            base.ExecuteNonQuery(updateCancelarTraspaso.ToString(), TipoConexion.LOCAL);

            return traspaso.idTraspaso;
        }

        #region Not implemented
        /// <summary>
        /// These interface members throw NotSupportedException. Saving and reading go through
        /// guardar and buscar instead.
        /// </summary>
        public Int64 entityAdd(Traspaso entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Traspaso> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(Int64 id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public Int64 entityUpdate(Traspaso entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public int generarTraspaso(long idTraspaso)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Returns the consecutivo of the first transfer with this order number and destination
        /// whose estatus is not 4, or 0 when none matches. Always queries the local connection.
        /// </summary>
        public int validarOrden(long numeroOrden,long idSucursalDestino)
        {
            int result = 0;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@numeroOrden", numeroOrden));
            parameters.Add(new MySqlParameter("@idSucursalDestino", idSucursalDestino));

            DataTable dt = base.ExecuteReaderParameters(selectValidarOrden.ToString(), TipoConexion.LOCAL);

            if(dt != null && dt.Rows.Count > 0)
            {
                result = Int32.Parse(dt.Rows[0]["consecutivo"].ToString());
            }

            return result;
        }

        /// <summary>
        /// Sets the header's driver and truck and stamps fechaEntrega with the current time;
        /// returns the affected row count. Both traspaso.chofer and traspaso.camion must be set.
        /// </summary>
        public int asignarChofer(Traspaso traspaso, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", traspaso.chofer.idEmpleado));
            parameters.Add(new MySqlParameter("@idCamion", traspaso.camion.idCamion));
            parameters.Add(new MySqlParameter("@fechaEntrega", DateTime.Now));
            parameters.Add(new MySqlParameter("@idTraspaso", traspaso.idTraspaso));
            

            return base.ExecuteNonQuery(updateAsignaChofer.ToString(),tipoConexion);
        }

        /// <summary>
        /// Reads the workflow row of one trip, or returns null when there is none. Two flags come
        /// back as labels: viajeCompleto "1" becomes COMPLETA and anything else INCOMPLETA;
        /// esFaltante "1" becomes FALTANTE and anything else VIAJE NORMAL.
        /// </summary>
        public FlujoTraspaso obtenerFlujoTraspaso(long idTraspaso, int numeroViaje, TipoConexion tipoConexion)
        {
            FlujoTraspaso flujoTraspaso = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspaso", idTraspaso));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));

            DataTable dt = base.ExecuteReaderParameters(selectFlujoTraspaso.ToString(), tipoConexion);

            if(dt.Rows.Count > 0)
            {
                flujoTraspaso = new FlujoTraspaso();

                DataRow row = dt.Rows[0];

                flujoTraspaso.idTraspaso = long.Parse(row["idTraspaso"].ToString());
                flujoTraspaso.estatus = (FlujoPedido)int.Parse(row["estatus"].ToString());
                flujoTraspaso.fechaGuardado = Convert.ToDateTime(row["fechaGuardado"].ToString());
                flujoTraspaso.fechaImpreso = Convert.ToDateTime(row["fechaImpreso"].ToString());
                flujoTraspaso.usuarioImpresion = row["usuarioImpresion"].ToString();
                flujoTraspaso.fechaProceso = Convert.ToDateTime(row["fechaProceso"].ToString());
                flujoTraspaso.usuarioProceso = row["usuarioProceso"].ToString();
                flujoTraspaso.fechaCargando = Convert.ToDateTime(row["fechaCargando"].ToString());
                flujoTraspaso.usuarioCargando = row["usuarioCargando"].ToString();
                flujoTraspaso.fechaRuta = Convert.ToDateTime(row["fechaRuta"].ToString());
                flujoTraspaso.usuarioRuta = row["usuarioRuta"].ToString();
                flujoTraspaso.observacionSalida = row["observacionSalida"].ToString();
                flujoTraspaso.chofer = new Empleado { idEmpleado = Int64.Parse(row["chofer"].ToString()) };
                flujoTraspaso.camion = new Camion { idCamion = Int64.Parse(row["idCamion"].ToString()) };
                flujoTraspaso.checador = new Empleado { idEmpleado = Int64.Parse(row["checador"].ToString()) };
                flujoTraspaso.fechaEntregado = Convert.ToDateTime(row["fechaEntregado"].ToString());
                flujoTraspaso.usuarioEntregado = row["usuarioEntregado"].ToString();
                flujoTraspaso.observacionEntrega = row["observacionEntrega"].ToString();
                flujoTraspaso.fechaCancelado = Convert.ToDateTime(row["fechaCancelado"].ToString());
                flujoTraspaso.usuarioCancelado = row["usuarioCancelado"].ToString();
                flujoTraspaso.motivoCancelacion = row["motivoCancelacion"].ToString();
                flujoTraspaso.numeroViaje = Int32.Parse(row["numeroViaje"].ToString());
                flujoTraspaso.fechaClienteLleva = Convert.ToDateTime(row["fechaClienteLleva"].ToString());
                flujoTraspaso.usuarioClienteLleva = row["usuarioClienteLleva"].ToString();
                flujoTraspaso.fechaNoEntregado = Convert.ToDateTime(row["fechaNoEntregado"].ToString());
                flujoTraspaso.usuarioNoEntregado = row["usuarioNoEntregado"].ToString();
                flujoTraspaso.observacionNoEntregado = row["observacionNoEntregado"].ToString();
                flujoTraspaso.costoViaje = double.Parse(row["costoViaje"].ToString());
                flujoTraspaso.viajeCompleto = row["viajeCompleto"].ToString().Equals("1") ? "COMPLETA" : "INCOMPLETA";
                flujoTraspaso.tipoViaje = row["esFaltante"].ToString().Equals("1") ? "FALTANTE" : "VIAJE NORMAL";
                flujoTraspaso.areaAsignada =long.Parse(row["areaAsignada"].ToString());
            }

            return flujoTraspaso;
        }

        /// <summary>
        /// Applies the same mapping as obtenerFlujoTraspaso to every trip of the transfer and sets
        /// abonoOriginal to 0. Returns null, not an empty list, when there are no rows.
        /// </summary>
        public List<FlujoTraspaso> obtenerFlujosTraspaso(long idTraspaso, TipoConexion tipoConexion)
        {
            List<FlujoTraspaso> flujos = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspaso", idTraspaso));

            // Removes the trip filter by matching its exact text in selectFlujoTraspaso. If that
            // text is reworded, the Replace matches nothing and the filter stays in the query with
            // no @numeroViaje value in the list.
            String sql = selectFlujoTraspaso.ToString().Replace(" and numeroViaje=@numeroViaje","");

            DataTable dt = base.ExecuteReaderParameters(sql, tipoConexion);

            if (dt.Rows.Count > 0)
            {
                flujos = new List<FlujoTraspaso>();
                foreach (DataRow rowSum in dt.Rows)
                {
                    DataRow row = rowSum;
                    flujos.Add(new FlujoTraspaso {
                        idTraspaso = long.Parse(row["idTraspaso"].ToString()),
                        estatus = (FlujoPedido)int.Parse(row["estatus"].ToString()),
                        fechaGuardado = Convert.ToDateTime(row["fechaGuardado"].ToString()),
                        fechaImpreso = Convert.ToDateTime(row["fechaImpreso"].ToString()),
                        usuarioImpresion = row["usuarioImpresion"].ToString(),
                        fechaProceso = Convert.ToDateTime(row["fechaProceso"].ToString()),
                        usuarioProceso = row["usuarioProceso"].ToString(),
                        fechaCargando = Convert.ToDateTime(row["fechaCargando"].ToString()),
                        usuarioCargando = row["usuarioCargando"].ToString(),
                        fechaRuta = Convert.ToDateTime(row["fechaRuta"].ToString()),
                        usuarioRuta = row["usuarioRuta"].ToString(),
                        observacionSalida = row["observacionSalida"].ToString(),
                        chofer = new Empleado { idEmpleado = Int64.Parse(row["chofer"].ToString()) },
                        camion = new Camion { idCamion = Int64.Parse(row["idCamion"].ToString()) },
                        checador = new Empleado { idEmpleado = Int64.Parse(row["checador"].ToString()) },
                        fechaEntregado = Convert.ToDateTime(row["fechaEntregado"].ToString()),
                        usuarioEntregado = row["usuarioEntregado"].ToString(),
                        observacionEntrega = row["observacionEntrega"].ToString(),
                        fechaCancelado = Convert.ToDateTime(row["fechaCancelado"].ToString()),
                        usuarioCancelado = row["usuarioCancelado"].ToString(),
                        motivoCancelacion = row["motivoCancelacion"].ToString(),
                        numeroViaje = Int32.Parse(row["numeroViaje"].ToString()),
                        fechaClienteLleva = Convert.ToDateTime(row["fechaClienteLleva"].ToString()),
                        usuarioClienteLleva = row["usuarioClienteLleva"].ToString(),
                        fechaNoEntregado = Convert.ToDateTime(row["fechaNoEntregado"].ToString()),
                        usuarioNoEntregado = row["usuarioNoEntregado"].ToString(),
                        observacionNoEntregado = row["observacionNoEntregado"].ToString(),
                        costoViaje = double.Parse(row["costoViaje"].ToString()),
                        viajeCompleto = row["viajeCompleto"].ToString().Equals("1") ? "COMPLETA" : "INCOMPLETA",
                        abonoOriginal =0,
                        tipoViaje = row["esFaltante"].ToString().Equals("1") ? "FALTANTE" : "VIAJE NORMAL",
                        areaAsignada = long.Parse(row["areaAsignada"].ToString())
                    });
                }
            }

            return flujos;
        }

        /// <summary>
        /// Inserts the first workflow row of a transfer and returns it as read back, or null if the
        /// insert affected no rows. A cancelled transfer starts in CANCELADO, with its cancellation
        /// date and reason copied into traspaso.flujo; any other transfer starts in GUARDADO. Step
        /// dates come from traspaso.flujo, which is created empty when missing, so they are
        /// whatever that object holds.
        /// </summary>
        public FlujoTraspaso registrarFlujo(Traspaso traspaso, TipoConexion tipoConexion)
        {
            FlujoTraspaso flujoTraspaso = null;
            parameters = new List<MySqlParameter>();

            if(traspaso.flujo == null)
            {
                traspaso.flujo = new FlujoTraspaso();
            }

            parameters.Add(new MySqlParameter("@idTraspaso", traspaso.idTraspaso));

            if (traspaso.estatus == EstatusVentas.CANCELADA)
            {
                parameters.Add(new MySqlParameter("@estatus", FlujoPedido.CANCELADO));
                traspaso.flujo.fechaCancelado = traspaso.fechaCancelacion;
                traspaso.flujo.motivoCancelacion = traspaso.motivoCancelacion;
            }
            else
            {
                parameters.Add(new MySqlParameter("@estatus", FlujoPedido.GUARDADO));
            }

            // fechaGuardado is always the moment of this insert, never a date from the caller.
            parameters.Add(new MySqlParameter("@fechaGuardado", DateTime.Now));
            parameters.Add(new MySqlParameter("@fechaProceso", traspaso.flujo.fechaProceso));
            parameters.Add(new MySqlParameter("@fechaImpreso", traspaso.flujo.fechaImpreso));
            parameters.Add(new MySqlParameter("@fechaCargando", traspaso.flujo.fechaCargando));
            parameters.Add(new MySqlParameter("@fechaRuta", traspaso.flujo.fechaRuta));
            parameters.Add(new MySqlParameter("@fechaEntregado", traspaso.flujo.fechaEntregado));
            parameters.Add(new MySqlParameter("@fechaCancelado", traspaso.flujo.fechaCancelado));
            // The cancelling user comes from the header's usuarioCancelacion, while the date and
            // reason come from flujo.
            parameters.Add(new MySqlParameter("@usuarioCancelado", traspaso.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@motivoCancelacion", traspaso.flujo.motivoCancelacion));
            

            int result = base.ExecuteNonQuery(insertFlujoTraspaso.ToString(), tipoConexion);

            if(result > 0)
            {
                // The row is read back as trip 1; the insert itself sets no numeroViaje.
                flujoTraspaso = obtenerFlujoTraspaso(traspaso.idTraspaso,1, tipoConexion);
            }

            return flujoTraspaso;
        }

        /// <summary>
        /// Moves one trip's workflow to flujoTraspaso.estatus. It stamps that step's date on the
        /// object with the current time, adds the values the step needs, and runs the update SQL
        /// that ConsultaTraspaso builds for that status. Returns the same object carrying its new
        /// date.
        /// </summary>
        public FlujoTraspaso updateFlujoTraspaso(FlujoTraspaso flujoTraspaso, TipoConexion tipoConexion)
        {

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspaso", flujoTraspaso.idTraspaso));
            parameters.Add(new MySqlParameter("@numeroViaje", flujoTraspaso.numeroViaje));

            // Each case adds only its own step's values. GUARDADO and CANCELACION_PENDIENTE add
            // nothing beyond the id and trip number.
            switch (flujoTraspaso.estatus)
            {
                case FlujoPedido.GUARDADO: //-se genera la orden y se guarda en el sistema pero no se imprime
                    break;

                case FlujoPedido.GENERADO://-se imprime la orden
                    flujoTraspaso.fechaImpreso = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaImpreso", flujoTraspaso.fechaImpreso));
                    parameters.Add(new MySqlParameter("@impresora", flujoTraspaso.impresora));
                    break;

                case FlujoPedido.PROCESO://-la requisicion ya se esta preparando
                    flujoTraspaso.fechaProceso = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaProceso", flujoTraspaso.fechaProceso));
                    parameters.Add(new MySqlParameter("@areaAsignada", flujoTraspaso.areaAsignada));

                    break;

                case FlujoPedido.CARGANDO://-cargando la orden en el camion
                    flujoTraspaso.fechaCargando = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaCargando", flujoTraspaso.fechaCargando));
                    break;

                // chofer, checador and camion must be set and observacionSalida must not be null,
                // since it is upper-cased. The trip cost is copied from the truck.
                case FlujoPedido.EN_RUTA://-marcha la orden en ruta
                    flujoTraspaso.fechaRuta = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaRuta", DateTime.Now));
                    parameters.Add(new MySqlParameter("@chofer", flujoTraspaso.chofer.idEmpleado));
                    parameters.Add(new MySqlParameter("@checador", flujoTraspaso.checador.idEmpleado));
                    parameters.Add(new MySqlParameter("@idCamion", flujoTraspaso.camion.idCamion));
                    parameters.Add(new MySqlParameter("@observacionSalida", flujoTraspaso.observacionSalida.ToUpper()));
                    parameters.Add(new MySqlParameter("@costoViaje", flujoTraspaso.camion.costoViaje));
                    break;

                // observacionEntrega must not be null because it is upper-cased.
                case FlujoPedido.ENTREGADO://-entrega la order
                    flujoTraspaso.fechaEntregado = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaEntregado", flujoTraspaso.fechaEntregado));
                    parameters.Add(new MySqlParameter("@observacionEntrega", flujoTraspaso.observacionEntrega.ToUpper()));
                    break;

                case FlujoPedido.CANCELADO://-cancela la order
                    flujoTraspaso.fechaCancelado = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaCancelado", flujoTraspaso.fechaCancelado));
                    parameters.Add(new MySqlParameter("@motivoCancelacion", flujoTraspaso.motivoCancelacion));
                    parameters.Add(new MySqlParameter("@usuarioCancelado", flujoTraspaso.usuarioCancelado));
                    break;
                case FlujoPedido.CANCELACION_PENDIENTE://-si es necesario que se revise la solicitud de cancelacion 
                    break;
                case FlujoPedido.CLIENTE_LLEVA: //-si el cliente lleva la orden 
                    flujoTraspaso.fechaClienteLleva = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaClienteLleva", flujoTraspaso.fechaClienteLleva));
                    break;
                // Unlike the other steps, this one uses the date already on the object rather than
                // the current time.
                case FlujoPedido.NO_ENTREGADO:
                    parameters.Add(new MySqlParameter("@fechaNoEntregado", flujoTraspaso.fechaNoEntregado));
                    parameters.Add(new MySqlParameter("@usuarioNoEntregado", flujoTraspaso.usuarioNoEntregado));
                    parameters.Add(new MySqlParameter("@observacionNoEntregado", flujoTraspaso.observacionNoEntregado));
                    break;
            }

            ExecuteNonQuery(new ConsultaTraspaso().updateFlujoTraspaso(flujoTraspaso.estatus).ToString(), tipoConexion);

            return flujoTraspaso;
        }

        public int numeroViajesActual(long idTraspaso, TipoConexion tipoConexion)
        {
            int numeroViaje = 1;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspaso", idTraspaso));

            StringBuilder stsql = new StringBuilder();
            stsql.Append(string.Format("select max(numeroViaje) as numeroViaje from {0} where idTraspaso=@idTraspaso", Tablas.FLUJO_TRASPASO));

            DataTable dt = base.ExecuteReaderParameters(stsql.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                numeroViaje = int.Parse(row["numeroViaje"].ToString());
            }

            return numeroViaje;
        }

        /// <summary>
        /// Adds workflow rows for every trip after the highest stored one, up to
        /// flujoTraspaso.numeroViaje. Each row comes from the ConsultaTraspaso query for that trip
        /// number, with esFaltante stored as 1 or 0. Example: with stored trip 2 and target 5, the
        /// query runs for 3, 4 and 5; a target of 2 or less runs nothing. Returns the passed object
        /// unchanged.
        /// </summary>
        public FlujoTraspaso replicarFlujo(FlujoTraspaso flujoTraspaso, Boolean esFaltante, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspaso", flujoTraspaso.idTraspaso));

            // numeroViajesActual replaces the list built above with its own list holding
            // @idTraspaso. @esFaltante is then added to that list, and the loop runs with it.
            int numeroViaje = numeroViajesActual(flujoTraspaso.idTraspaso,tipoConexion);

            parameters.Add(new MySqlParameter("@esFaltante", esFaltante?1:0));
                           

            for ( int i = numeroViaje + 1; i <= flujoTraspaso.numeroViaje; i++ )
            {
                base.ExecuteNonQuery(new ConsultaTraspaso().replicarFlujo(i).ToString(), tipoConexion);
            }

            return flujoTraspaso;
        }

        /// <summary>
        /// Sets one trip's workflow status to the given value, stored as its integer, and returns
        /// the affected row count. Every other column, dates included, is left as it was.
        /// </summary>
        public int regresarFlujoTraspasos(long idTraspaso, FlujoPedido estatus, int numeroViaje, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTraspaso", idTraspaso));
            parameters.Add(new MySqlParameter("@estatus", (int)estatus));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));

            int result = base.ExecuteNonQuery(regresarFlujoTraspaso.ToString(), tipoConexion);

            return result;
        }

        
    }
}
