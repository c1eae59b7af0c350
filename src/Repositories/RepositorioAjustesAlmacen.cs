/*
 * Keeps branch stock levels and an inventory movement log in step for every kind of document that
 * moves goods: envio, remision, ticket, traspaso, orden, devolucion, uso interno, material dañado,
 * adquisicion, consumo, vale, reversed movements, produccion and single adjustments. Nearly every
 * guardarMovimientos method handles each item the same way. It fills the inherited parameters
 * list, reads the current existence row, computes a new existence as cantidadVenta times the item
 * quantity with a sign chosen by document type and status, writes it with the update statement,
 * and builds an AjustesAlmacen record that entityAdd inserts with a consecutive number. Because
 * parameters is shared state and entityAdd replaces it, each step clears and refills the list just
 * before the statement that uses it. An item with no existence row is skipped without a stock
 * write or a log entry.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Data;
using System.Text;
using Common.ValueObjects;
using Common.Querys;
using System.Linq;
using DataAccess.Contracts;
using Common.Entities;
using Common.Catalogs;
using Common.Objetos;
using Common.Cache;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Gets the shared parameters list and the ExecuteReader, ExecuteReaderParameters and
    /// ExecuteNonQuery helpers from RepositorioMaestro. Most methods start by giving parameters a
    /// new list, so between calls an instance keeps only the SQL texts built in the constructor.
    /// </summary>
    public class RepositorioAjustesAlmacen : RepositorioMaestro, IRepositorioAjustesAlmacen
    {
        private StringBuilder insert;
        /// <summary>
        /// Each SQL text is built once per instance in the constructor and is only read afterwards
        /// through ToString(), so all calls on the same repository share one copy.
        /// </summary>
        private StringBuilder update, selectExistencia,updateExistenciaUniformes,selectCantidadSurtir;

        public RepositorioAjustesAlmacen()
        {
            // The table name comes from a Tablas constant and is formatted in once. The seventeen
            // @ placeholders must all be present in parameters when entityAdd runs this insert,
            // which is why entityAdd adds @consecutivo last, after computing it.
            insert = new StringBuilder(string.Format("insert into {0} " +
                                             "(idProducto,cantidad,descripcion,idSucursal,tipo,fecha,origen,idUsuario,idCatalogoMovimiento,idOrigen,numeroOrigen,cantidadAnterior,cantidadPosterior,cantidadVenta,productoReferenciado,identificador,consecutivo) values " +
                                             "(@idProducto,@cantidad,@descripcion,@idSucursal,@tipo,@fecha,@origen,@idUsuario,@idCatalogoMovimiento,@idOrigen,@numeroOrigen,@cantidadAnterior,@cantidadPosterior,@cantidadVenta,@productoReferenciado,@identificador,@consecutivo)",
                                             Tablas.AJUSTES_ALMACEN));
            selectExistencia = new StringBuilder(string.Format("select existencia as existenciaActual from {0} where idProducto=@idProducto and idSucursal=@idSucursal", Tablas.PRODUCTO_SUCURSAL));
            // Two statements in one command write the same value twice: the product row, matched
            // by idProducto alone, and the product-branch row, matched by product and branch.
            // Callers must supply @existencia, @idProducto and @idSucursal.
            update = new StringBuilder(string.Format("update {0} set existencia=@existencia where idProducto=@idProducto; update {1} set existencia=@existencia where idProducto=@idProducto and idSucursal=@idSucursal",Tablas.PRODUCTO,Tablas.PRODUCTO_SUCURSAL));
            // Sets a uniform's existence by idUniforme. The uniform methods use it in place of
            // update.
            updateExistenciaUniformes = new StringBuilder(string.Format("update {0} set existencia=@existencia where idUniforme=@idUniforme ", Tablas.UNIFORME));
            // For one order line it returns the pending amount and the gap between a new
            // cumulative delivered quantity and the stored one. For example, cantidadSolicitada
            // 10, stored cantidadSurtida 4 and @cantidadSurtida 7 give cantidadPendienteSurtir 6
            // and cantidadParaSurtir 3, which is the increment since the last save.
            selectCantidadSurtir = new StringBuilder(string.Format("select (cantidadSolicitada - cantidadSurtida) as cantidadPendienteSurtir, (@cantidadSurtida-cantidadSurtida) as cantidadParaSurtir from {0} where idProductoOrden=@idProductoOrden;", Tablas.PRODUCTO_ORDEN));
  
        }

        /// <summary>
        /// Inserts one movement-log row and returns 1 when the insert reports any changed row,
        /// otherwise 0. It replaces the inherited parameters list, so a caller inside a loop must
        /// clear and refill it before its next query. catalogoMovimientos must be set, because its
        /// id is read both here and in obtenerConsecutivo.
        /// </summary>
        public long entityAdd(AjustesAlmacen ajustesAlmacen, TipoConexion tipoConexion)
        {
            long result = 0;
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idProducto", ajustesAlmacen.idProducto));
            parameters.Add(new MySqlParameter("@cantidad", ajustesAlmacen.cantidad));
            parameters.Add(new MySqlParameter("@descripcion", ajustesAlmacen.descripcion));
            parameters.Add(new MySqlParameter("@idSucursal", ajustesAlmacen.idSucursal));
            // The tipo and origen enums are stored as their int values, so renumbering either enum
            // changes what older and newer rows mean.
            parameters.Add(new MySqlParameter("@tipo", (int)ajustesAlmacen.tipo));

            parameters.Add(new MySqlParameter("@fecha", ajustesAlmacen.fecha));
            parameters.Add(new MySqlParameter("@origen", (int)ajustesAlmacen.origen));
            parameters.Add(new MySqlParameter("@idUsuario", ajustesAlmacen.idUsuario));
            parameters.Add(new MySqlParameter("@idCatalogoMovimiento", ajustesAlmacen.catalogoMovimientos.idCatalogoMovimiento));
            parameters.Add(new MySqlParameter("@idOrigen", ajustesAlmacen.idOrigen));
            parameters.Add(new MySqlParameter("@numeroOrigen", ajustesAlmacen.numeroOrigen));
            parameters.Add(new MySqlParameter("@cantidadAnterior", ajustesAlmacen.cantidadAnterior));
            parameters.Add(new MySqlParameter("@cantidadPosterior", ajustesAlmacen.cantidadPosterior));
            parameters.Add(new MySqlParameter("@cantidadVenta", ajustesAlmacen.cantidadVenta));
            parameters.Add(new MySqlParameter("@productoReferenciado", ajustesAlmacen.productoReferenciado));
            parameters.Add(new MySqlParameter("@identificador", ajustesAlmacen.identificador));
            // The consecutive is computed before its parameter is added and is also written back
            // onto ajustesAlmacen, so the caller's object holds the number that was stored.
            // obtenerConsecutivo uses ExecuteReader with its values written into the SQL text, so
            // the sixteen parameters already added stay in the list.
            ajustesAlmacen.consecutivo = obtenerConsecutivo(ajustesAlmacen, tipoConexion);
            parameters.Add(new MySqlParameter("@consecutivo", ajustesAlmacen.consecutivo));

            int changedRows = ExecuteNonQuery(insert.ToString(), tipoConexion, "");

            // Any positive count maps to 1. Callers such as guardarMovimientosContrarios add these
            // results up to count inserted rows.
            if(changedRows > 0)
            {
                result = 1;
            }
         

            return result;
        }

        /// <summary>
        /// Returns the next consecutive for the group formed by identificador, movement catalog id
        /// and branch: the current maximum plus one. ifnull turns an empty group into 0, so the
        /// first entry gets 1, and an existing maximum of 7 gives 8. Because most callers set
        /// identificador from the current date, each new day starts a new group at 1.
        /// </summary>
        private int obtenerConsecutivo(AjustesAlmacen ajustesAlmacen, TipoConexion tipoConexion)
        {
            DataTable dataTable = ExecuteReader("select ifnull(max(consecutivo),0) as consecutivo from " 
                + Tablas.AJUSTES_ALMACEN 
                + " where " + string.Format(" identificador={0} and idCatalogoMovimiento={1} and idSucursal={2};", ajustesAlmacen.identificador, ajustesAlmacen.catalogoMovimientos.idCatalogoMovimiento, ajustesAlmacen.idSucursal), tipoConexion);
            // Rows[0] exists even when nothing matches, because an aggregate without GROUP BY
            // still returns one row. int.Parse expects the maximum to be a whole number.
            int result = int.Parse(dataTable.Rows[0]["consecutivo"].ToString()) + 1;
            return result;
        }

        public IEnumerable<AjustesAlmacen> entityList()
        {
            List<AjustesAlmacen> result = new List<AjustesAlmacen>();
            return result;
        }

        /// <summary>
        /// Removal is not supported, and every call throws NotSupportedException.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(AjustesAlmacen ajustesAlmacen, TipoConexion tipoConexion)
        {
            long result = 0;
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            parameters.Add(new MySqlParameter("@idLinea", ajustesAlmacen.idAjusteAlmacen));
            parameters.Add(new MySqlParameter("@descripcion", ajustesAlmacen.descripcion));
            parameters.Add(new MySqlParameter("@estatus", ajustesAlmacen.descripcion));

            return result;
        }

        /// <summary>
        /// Applies a shipment's items to stock and logs each one. Stock moves at the destination
        /// branch for Recibido shipments and at each item's own idSucursal otherwise, and the
        /// amount is cantidadVenta × cantidadEnviar. In the cancellation path (estatus CANCELADO,
        /// or a tipoEnvio whose int value is -2), Recibido adds and other types subtract. Otherwise
        /// CLIENTE_SE_LO_LLEVA and Recibido subtract and the rest add. The return value is 0.
        /// </summary>
        public int guardarMovimientosFrente(Envio envio, TipoEnvio tipoEnvio, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            // Appended only to descriptions built in the non-cancellation path.
            string clienteLlevaCadena = envio.estatus == FlujoPedido.CLIENTE_SE_LO_LLEVA ? " - CLIENTE LLEVA" : ""; 
            int idLinea = 0;

            // The variables declared above carry over between items, but each is reassigned
            // whenever an existence row is found. An item with no row reaches neither the update
            // nor the log.
            foreach(ProductoRemision productoRemision in envio.productosEnvio)
            {
                // Cleared at the top of each item because entityAdd, on the previous item, left
                // its insert parameters in the shared list.
                parameters.Clear();
                // Stock is read and written under productoReferencia. The log records idProducto
                // and productoReferencia separately.
                parameters.Add(new MySqlParameter("@idProducto", productoRemision.productoReferencia));
                if(envio.tipo == TipoEnvio.Recibido)
                {
                    parameters.Add(new MySqlParameter("@idSucursal", envio.sucursalDestino.idSucursal));
                }
                else
                {
                    parameters.Add(new MySqlParameter("@idSucursal", productoRemision.idSucursal));
                }
                // A new ConsultaAjusteAlmacen supplies the query. Its row must expose
                // existenciaActual and idLinea, and the parses below throw on empty or non-numeric
                // text, such as a database null turned into a string.
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), tipoConexion);
                if(dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    idLinea = int.Parse(row["idLinea"].ToString());
                    cantidadActual = existenciaActual;
                    // Example with existenciaActual 10, cantidadVenta 2 and cantidadEnviar 3,
                    // which moves 6 units: a normal non-Recibido shipment gives 16, a normal
                    // Recibido one gives 4, and cancelling the Recibido one gives 16.
                    if (envio.estatus == FlujoPedido.CANCELADO || (int)tipoEnvio == -2)
                    {
                        if (envio.tipo == TipoEnvio.Recibido)
                        {
                            existenciaPosterior = existenciaActual + productoRemision.cantidadVenta * productoRemision.cantidadEnviar;
                        }
                        else
                        {
                            existenciaPosterior = existenciaActual - productoRemision.cantidadVenta * productoRemision.cantidadEnviar;
                        }
                    }
                    else
                    {
                        if (envio.estatus == FlujoPedido.CLIENTE_SE_LO_LLEVA)
                        {
                            existenciaPosterior = existenciaActual - productoRemision.cantidadVenta * productoRemision.cantidadEnviar;
                        }
                        else
                        {
                            if (envio.tipo == TipoEnvio.Recibido)
                            {
                                existenciaPosterior = existenciaActual - productoRemision.cantidadVenta * productoRemision.cantidadEnviar;
                            }
                            else
                            {
                                existenciaPosterior = existenciaActual + productoRemision.cantidadVenta * productoRemision.cantidadEnviar;
                            }
                        }
                    }
                    // Parameters are refilled for the update. The branch follows the same Recibido
                    // rule as the read, so the write targets the row that was read.
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idProducto", productoRemision.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", envio.tipo == TipoEnvio.Recibido ? envio.sucursalDestino.idSucursal : productoRemision.idSucursal));

                    // When the row's idLinea is 104, the stored existence stays as it is: the
                    // update is skipped and the log below records 0 before and after.
                    if (idLinea != 104)
                    {
                        ExecuteNonQuery(update.ToString(), tipoConexion, "");
                    }

                    ajustesAlmacen = new AjustesAlmacen();
                    ajustesAlmacen.idProducto = productoRemision.idProducto;
                    ajustesAlmacen.idSucursal = envio.tipo == TipoEnvio.Recibido ? envio.sucursalDestino.idSucursal : productoRemision.idSucursal;

                    // Non-Recibido cancellations log a SALIDA with catalog id 16, and get a
                    // REENVIO suffix when tipoEnvio is -2. Recibido cancellations are rebuilt as
                    // an ENTRADA with id 15 and their own wording, so that suffix does not appear
                    // for them.
                    if (envio.estatus == FlujoPedido.CANCELADO || (int)tipoEnvio == -2)
                    {
                        string masMovimiento = "";
                         if((int)tipoEnvio == -2)
                        {
                            masMovimiento = " REENVIO";
                        }
                        // cadenaTipoRemision turns remision.tipo into a label. For example, idTipo
                        // 2 gives "CANCELACION FRENTE CRÉDITO: " followed by the remission
                        // consecutive.
                        ajustesAlmacen.descripcion = "CANCELACION FRENTE " + this.cadenaTipoRemision(envio.remision.tipo) + ": " + envio.remision.consecutivo.ToString() + masMovimiento;
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 16 };
                        ajustesAlmacen.tipo = TipoAjuste.SALIDA;

                        if (envio.tipo == TipoEnvio.Recibido)
                        {
                            ajustesAlmacen.descripcion = "CANCELACION FRENTE RECIBIDO " + this.cadenaTipoRemision(envio.remision.tipo) + ": " + envio.remision.consecutivo.ToString();
                            ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 15 };
                            ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                        }

                        ajustesAlmacen.origen = OrigenAjuste.FRENTE;
                    }
                    else
                    {
                        // The normal log starts as an ENTRADA with catalog id 15. Recibido and
                        // CLIENTE_SE_LO_LLEVA both switch to a SALIDA with id 16 and the FRENTE
                        // RECIBIDO wording, matching the subtraction applied to stock above.
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 15 };
                        ajustesAlmacen.descripcion = "FRENTE " + this.cadenaTipoRemision(envio.remision.tipo) + ": " + envio.remision.consecutivo.ToString();
                        ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                        if (envio.tipo == TipoEnvio.Recibido)
                        {
                            ajustesAlmacen.descripcion = "FRENTE RECIBIDO " + this.cadenaTipoRemision(envio.remision.tipo) + ": " + envio.remision.consecutivo.ToString();
                            ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 16 };
                            ajustesAlmacen.tipo = TipoAjuste.SALIDA;
                        }
                        else if (envio.estatus == FlujoPedido.CLIENTE_SE_LO_LLEVA)
                        {
                            ajustesAlmacen.descripcion = "FRENTE RECIBIDO " + this.cadenaTipoRemision(envio.remision.tipo) + ": " + envio.remision.consecutivo.ToString();
                            ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 16 };
                            ajustesAlmacen.tipo = TipoAjuste.SALIDA;
                        }
                        // Adds " - CLIENTE LLEVA" only when estatus is CLIENTE_SE_LO_LLEVA;
                        // otherwise clienteLlevaCadena is empty and nothing changes.
                        ajustesAlmacen.descripcion += clienteLlevaCadena;                            
                        ajustesAlmacen.origen = OrigenAjuste.FRENTE;
                    }
                    // The zeroing runs after the update decision, so it changes only the logged
                    // before and after values, not anything written to stock.
                    if (idLinea == 104)
                    {
                        cantidadActual = 0;
                        existenciaPosterior = 0;
                    }
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = envio.idEnvio;
                    ajustesAlmacen.numeroOrigen = envio.remision.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoRemision.productoReferencia;
                    ajustesAlmacen.cantidad = productoRemision.cantidadEnviar;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoRemision.cantidadVenta;
                    // The current date formatted as two digits each for year, month and day and
                    // read as an int. Together with the catalog id and branch it groups the
                    // consecutive numbering in obtenerConsecutivo.
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    // entityAdd's return value is not used here. The method reports 0 whatever the
                    // inserts did.
                    entityAdd(ajustesAlmacen, tipoConexion);
                }
            }  
            return 0;
        }

        /// <summary>
        /// Applies a remission's items to stock at each item's own branch. A cancelled remission
        /// adds cantidadVenta × cantidad back. Otherwise the amount is subtracted, except that with
        /// vieneDeModificacion only the gap between cantidadOriginal and cantidad is moved. The
        /// method changes its inputs: remisionDTO.estatus can become VIGENTE, and in the
        /// modification path each item's cantidad is overwritten.
        /// </summary>
        public int guardarMovimientosRemision(RemisionDTO remisionDTO, IEnumerable<ProductoRemision> productosRemision, TipoConexion tipoConexion, bool vieneDeModificacion = false)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;
            foreach (ProductoRemision productoRemision in productosRemision)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idProducto", productoRemision.productoReferencia));
                parameters.Add(new MySqlParameter("@idSucursal", productoRemision.idSucursal));
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), tipoConexion);

                if (dt.Rows.Count > 0)
                {

                    // Suffix for the log description. The rehabilitation suffix replaces the
                    // modification suffix when both flags are set.
                    string descripcionAjuste = vieneDeModificacion ? "-AJUSTE" : "";
                    // estatus is set to VIGENTE before the cancellation test below, so a
                    // rehabilitated remission subtracts stock like a new one even if it arrived as
                    // CANCELADO. The change stays on the caller's DTO and only happens once some
                    // item has an existence row.
                    if (remisionDTO.vieneDeRehabilitar)
                    {
                        descripcionAjuste = "-REHABILITACIÓN";
                        remisionDTO.estatus = EstatusVentas.VIGENTE;
                    }

                    double cantidadParaOperacionDesdeModificacion = 0.0;
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    idLinea = int.Parse(row["idLinea"].ToString());
                    cantidadActual = existenciaActual;
                    // Only CANCELADO adds stock back. Every other status subtracts, including
                    // VIGENTE set just above.
                    if (remisionDTO.estatus == EstatusVentas.CANCELADO)
                    {
                        existenciaPosterior = existenciaActual + productoRemision.cantidadVenta * productoRemision.cantidad;
                    }
                    else
                    {
                        existenciaPosterior = existenciaActual - productoRemision.cantidadVenta * productoRemision.cantidad;
                        // Example with cantidadVenta 1 and existence 10. cantidadOriginal 5 and
                        // cantidad 3 give a gap of 2 that is added back: existence 12, logged as
                        // ENTRADA id 3. Original 3 and new 5 subtract 2: existence 8, logged as
                        // SALIDA id 5. Equal quantities move nothing and log a SALIDA of 0.
                        if (vieneDeModificacion)
                        {
                            cantidadParaOperacionDesdeModificacion = Math.Abs(productoRemision.cantidadOriginal - productoRemision.cantidad);
                            if (productoRemision.cantidadOriginal - productoRemision.cantidad > 0)
                            {
                                existenciaPosterior = existenciaActual + productoRemision.cantidadVenta * (cantidadParaOperacionDesdeModificacion);
                            }
                            else
                            {
                                existenciaPosterior = existenciaActual - productoRemision.cantidadVenta * (cantidadParaOperacionDesdeModificacion);
                            }
                        }

                    }
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idProducto", productoRemision.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", productoRemision.idSucursal));

                    // Same rule as the other methods: a row with idLinea 104 keeps its stored
                    // existence, and only the log entry is written.
                    if (idLinea != 104)
                    {
                        ExecuteNonQuery(update.ToString(), tipoConexion, "");
                    }

                    ajustesAlmacen = new AjustesAlmacen();
                    ajustesAlmacen.idProducto = productoRemision.idProducto;
                    ajustesAlmacen.idSucursal = productoRemision.idSucursal;
                    // A cancellation logs an ENTRADA with catalog id 3 and the text "CANCELACION
                    // <type description>: <consecutivo>". The origin is mapped from the type's
                    // description text.
                    if (remisionDTO.estatus == EstatusVentas.CANCELADO)
                    {
                        ajustesAlmacen.descripcion = "CANCELACION " + remisionDTO.tipoRemision.descripcion + ": " + remisionDTO.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 3 };
                        ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                        ajustesAlmacen.origen = obtenerOrigenRemision(remisionDTO.tipoRemision);
                    }
                    else
                    {
                        ajustesAlmacen.descripcion = remisionDTO.tipoRemision.descripcion + ": " + remisionDTO.consecutivo.ToString() + descripcionAjuste;
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 5 };
                        ajustesAlmacen.tipo = TipoAjuste.SALIDA;
                        // The modification switch to ENTRADA id 3 uses the same comparison as the
                        // stock calculation, so the logged direction matches the change applied.
                        if (vieneDeModificacion)
                        {
                            if (productoRemision.cantidadOriginal - productoRemision.cantidad > 0)
                            {
                                ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 3 };
                                ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                            }
                            // Overwrites the caller's item quantity with the gap, so the cantidad
                            // logged below is the amount actually moved. A caller that reuses the
                            // item afterwards sees the gap, not the edited quantity.
                            productoRemision.cantidad = cantidadParaOperacionDesdeModificacion;
                        }

                        ajustesAlmacen.origen = obtenerOrigenRemision(remisionDTO.tipoRemision);
                    }
                    if (idLinea == 104)
                    {
                        cantidadActual = 0;
                        existenciaPosterior = 0;
                    }
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = remisionDTO.idRemision;
                    ajustesAlmacen.numeroOrigen = remisionDTO.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoRemision.productoReferencia;
                    ajustesAlmacen.cantidad = productoRemision.cantidad;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoRemision.cantidadVenta;
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajustesAlmacen, tipoConexion);
                }
            }
            return 0;
        }
        /// <summary>
        /// Ticket variant. It takes no connection argument and runs every query on
        /// TipoConexion.GENERAL. A cancelled ticket adds cantidadVenta × cantidad back (ENTRADA,
        /// catalog id 3); any other subtracts (SALIDA, id 5).
        /// </summary>
        public int guardarMovimientosTicket(TicketDTO ticketDTO, IEnumerable<ProductoTicket> productosTicket)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;
            foreach (ProductoTicket productoTicket in productosTicket)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idProducto", productoTicket.productoReferencia));
                parameters.Add(new MySqlParameter("@idSucursal", productoTicket.idSucursal));
                // The connection is fixed to GENERAL here and for the update and insert below.
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), TipoConexion.GENERAL);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    idLinea = int.Parse(row["idLinea"].ToString());
                    cantidadActual = existenciaActual;
                    // Example: existence 20, cantidadVenta 1 and cantidad 4 give 16 for a sale and
                    // 24 for its cancellation.
                    if (ticketDTO.estatus == EstatusVentas.CANCELADO)
                    {
                        existenciaPosterior = existenciaActual + productoTicket.cantidadVenta * productoTicket.cantidad;
                    }
                    else
                    {
                        existenciaPosterior = existenciaActual - productoTicket.cantidadVenta * productoTicket.cantidad;
                    }
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idProducto", productoTicket.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", productoTicket.idSucursal));

                    if (idLinea != 104)
                    {
                        ExecuteNonQuery(update.ToString(), TipoConexion.GENERAL, "");
                    }

                    ajustesAlmacen = new AjustesAlmacen();
                    ajustesAlmacen.idProducto = productoTicket.idProducto;
                    if (ticketDTO.estatus == EstatusVentas.CANCELADO)
                    {
                        ajustesAlmacen.descripcion = "CANCELACION TICKET: " + ticketDTO.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 3 };
                        ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                        ajustesAlmacen.origen = OrigenAjuste.TICKET;
                    }
                    else
                    {
                        ajustesAlmacen.descripcion = "TICKET: " + ticketDTO.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 5 };
                        ajustesAlmacen.tipo = TipoAjuste.SALIDA;
                        ajustesAlmacen.origen = OrigenAjuste.TICKET;
                    }
                    if (idLinea == 104)
                    {
                        cantidadActual = 0;
                        existenciaPosterior = 0;
                    }
                    ajustesAlmacen.idSucursal = productoTicket.idSucursal;
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = ticketDTO.idTicket;
                    ajustesAlmacen.numeroOrigen = ticketDTO.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoTicket.productoReferencia;
                    ajustesAlmacen.cantidad = productoTicket.cantidad;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoTicket.cantidadVenta;
                    // Unlike the date-based methods, identificador comes from the ticket itself,
                    // so the consecutive is grouped by the ticket's identificador.
                    ajustesAlmacen.identificador = ticketDTO.identificador;
                    entityAdd(ajustesAlmacen, TipoConexion.GENERAL);
                }
            }
            return 0;
        }
        /// <summary>
        /// Transfer variant at each item's own branch. A cancellation adds cantidadVenta × cantidad
        /// (ENTRADA, catalog id 19); otherwise the amount is subtracted (SALIDA, id 7).
        /// </summary>
        public int guardarMovimientosTraspaso(TraspasoDTO traspasoDTO, IEnumerable<ProductoTraspaso> productosTraspaso, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;
            foreach (ProductoTraspaso productoTraspaso in productosTraspaso)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idProducto", productoTraspaso.productoReferencia));
                parameters.Add(new MySqlParameter("@idSucursal", productoTraspaso.idSucursal));
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), tipoConexion);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    idLinea = int.Parse(row["idLinea"].ToString());
                    cantidadActual = existenciaActual;
                    // Example: existence 8, cantidadVenta 1 and cantidad 3 leave 5 after a
                    // transfer, and cancelling the same transfer later brings it back to 8.
                    if (traspasoDTO.estatus == EstatusVentas.CANCELADO)
                    {
                        existenciaPosterior = existenciaActual + productoTraspaso.cantidadVenta * productoTraspaso.cantidad;
                    }
                    else
                    {
                        existenciaPosterior = existenciaActual - productoTraspaso.cantidadVenta * productoTraspaso.cantidad;
                    }
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idProducto", productoTraspaso.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", productoTraspaso.idSucursal));

                    if (idLinea != 104)
                    {
                        ExecuteNonQuery(update.ToString(), tipoConexion, "");
                    }

                    ajustesAlmacen = new AjustesAlmacen();
                    ajustesAlmacen.idProducto = productoTraspaso.idProducto;
                    ajustesAlmacen.idSucursal = productoTraspaso.idSucursal;
                    if (traspasoDTO.estatus == EstatusVentas.CANCELADO)
                    {
                        // traspasoDTO.tipo is written into the text through its ToString form, so
                        // an enum value appears as its name.
                        ajustesAlmacen.descripcion = $"CANCELACION TRASPASO {traspasoDTO.tipo} : " + traspasoDTO.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 19 };
                        ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                        ajustesAlmacen.origen = OrigenAjuste.TRASPASOS;
                    }
                    else
                    {
                        ajustesAlmacen.descripcion = $"TRASPASO {traspasoDTO.tipo} : " + traspasoDTO.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 7 };
                        ajustesAlmacen.tipo = TipoAjuste.SALIDA;
                        ajustesAlmacen.origen = OrigenAjuste.TRASPASOS;
                    }
                    if (idLinea == 104)
                    {
                        cantidadActual = 0;
                        existenciaPosterior = 0;
                    }
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = traspasoDTO.idTraspaso;
                    ajustesAlmacen.numeroOrigen = traspasoDTO.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoTraspaso.productoReferencia;
                    ajustesAlmacen.cantidad = productoTraspaso.cantidad;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoTraspaso.cantidadVenta;
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajustesAlmacen, tipoConexion);
                }
            }
            return 0;
        }
        public int guardarMovimientosTraspasoUniforme(TraspasoDTO traspasoDTO, IEnumerable<UniformeTraspaso> productosTraspaso, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            foreach (UniformeTraspaso productoTraspaso in productosTraspaso)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idUniforme", productoTraspaso.idUniforme));
                parameters.Add(new MySqlParameter("@idSucursal", productoTraspaso.idSucursal));
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistenciaUniforme().ToString(), tipoConexion);
                // The result table is also checked for null before rows are read.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    cantidadActual = existenciaActual;
                    if (traspasoDTO.estatus == EstatusVentas.CANCELADO)
                    {
                        existenciaPosterior = existenciaActual + productoTraspaso.cantidadVenta * productoTraspaso.cantidad;
                    }
                    else
                    {
                        existenciaPosterior = existenciaActual - productoTraspaso.cantidadVenta * productoTraspaso.cantidad;
                    }
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idUniforme", productoTraspaso.idUniforme));
                    parameters.Add(new MySqlParameter("@idSucursal", productoTraspaso.idSucursal));
                    // No idLinea guard: the uniform's existence is updated for every item that had
                    // a row.
                    ExecuteNonQuery(updateExistenciaUniformes.ToString(), tipoConexion, "");

                    ajustesAlmacen = new AjustesAlmacen();
                    // The uniform id fills both idProducto and productoReferenciado here.
                    // productoReferenciado is assigned again further down from productoReferencia,
                    // and that later value is the one stored.
                    ajustesAlmacen.idProducto = productoTraspaso.idUniforme;
                    ajustesAlmacen.productoReferenciado = productoTraspaso.idUniforme;
                    ajustesAlmacen.idSucursal = productoTraspaso.idSucursal;
                    if (traspasoDTO.estatus == EstatusVentas.CANCELADO)
                    {
                        ajustesAlmacen.descripcion = $"CANCELACION TRASPASO UNIFORME: " + traspasoDTO.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 19 };
                        ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                        ajustesAlmacen.origen = OrigenAjuste.TRASPASOS_UNIFORMES;

                    }
                    else
                    {
                        ajustesAlmacen.descripcion = $"TRASPASO UNIFORME: " + traspasoDTO.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 7 };
                        ajustesAlmacen.tipo = TipoAjuste.SALIDA;
                        ajustesAlmacen.origen = OrigenAjuste.TRASPASOS_UNIFORMES;

                    }
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = traspasoDTO.idTraspaso;
                    ajustesAlmacen.numeroOrigen = traspasoDTO.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoTraspaso.productoReferencia;
                    ajustesAlmacen.cantidad = productoTraspaso.cantidad;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoTraspaso.cantidadVenta;
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajustesAlmacen, tipoConexion);
                }
            }
            return 0;
        }

        /// <summary>
        /// Adds stock for the newly delivered part of each order line. Lines marked
        /// NO_ESTA_EN_ORDEN, or with cantidadSurtida 0, are skipped. For the rest,
        /// selectCantidadSurtir compares the new cumulative cantidadSurtida with what the order
        /// line already records, and only that increment times cantidadVenta is added. The log is
        /// an ENTRADA with catalog id 1, or id 35 for TALLER orders.
        /// </summary>
        public int guardarMovimientosOrdenSurtida(Orden orden, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            double cantidadRestantePorSurtir = 0.0;
            double cantidadParaSurtir = 0.0;
            int idLinea = 0;
            foreach (ProductoOrden productoOrden in orden.productosSurtidosOrden)
            {
                if (productoOrden.estatusProducto == EstatusProductoOrden.NO_ESTA_EN_ORDEN || productoOrden.cantidadSurtida == 0)
                {
                    continue;
                }
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idProducto", productoOrden.productoReferencia));
                // The existence read uses the order's branch, not the line's.
                parameters.Add(new MySqlParameter("@idSucursal", orden.sucursal.idSucursal));
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), tipoConexion);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    idLinea = int.Parse(row["idLinea"].ToString());
                    cantidadActual = existenciaActual;

                    // The second query reuses the shared list. It is cleared first so the
                    // existence parameters do not travel with selectCantidadSurtir.
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@cantidadSurtida", productoOrden.cantidadSurtida));
                    parameters.Add(new MySqlParameter("@idProductoOrden", productoOrden.idProductoOrden));
                    dt = ExecuteReaderParameters(selectCantidadSurtir.ToString(), tipoConexion);
                    // When no order line is found, the item is skipped without touching stock or
                    // the log.
                    if (dt.Rows.Count == 0)
                    {
                        continue;
                    }
                    row = dt.Rows[0];
                    cantidadRestantePorSurtir = double.Parse(row["cantidadPendienteSurtir"].ToString());
                    cantidadParaSurtir = double.Parse(row["cantidadParaSurtir"].ToString());

                    // Example: solicitada 10, stored surtida 4 and new surtida 7 give pending 6
                    // and increment 3, which is applied. A new surtida of 12 gives an increment of
                    // 8, more than the 6 pending, so the item is skipped. A new surtida equal to
                    // the stored one gives 0 and is skipped too.
                    if (cantidadParaSurtir > cantidadRestantePorSurtir || cantidadParaSurtir == 0)
                    {
                        continue;
                    }

                    // With cantidadVenta 2 and the increment of 3 from the example, an existence
                    // of 10 becomes 16.
                    existenciaPosterior = existenciaActual + productoOrden.cantidadVenta * cantidadParaSurtir;
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idProducto", productoOrden.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", productoOrden.idSucursal));

                    if (idLinea != 104)
                    {
                        int changedRows = ExecuteNonQuery(update.ToString(), tipoConexion, "");
                    }

                    ajustesAlmacen = new AjustesAlmacen();
                    ajustesAlmacen.idProducto = productoOrden.idProducto;
                    ajustesAlmacen.idSucursal = productoOrden.idSucursal;
                    // The description reads "ORDEN COMPRA n" for purchases and "ORDEN TRASPASO n"
                    // otherwise. A TALLER order is not COMPRA, so it becomes "ORDEN TRASPASO
                    // TALLER n".
                    ajustesAlmacen.descripcion = "ORDEN " + (orden.tipoOrden == TipoOrden.COMPRA ? "COMPRA " : "TRASPASO ")  + (orden.tipoOrden == TipoOrden.TALLER ? "TALLER " : "") +  orden.consecutivo.ToString();
                    ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 1 };
                    ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                    // COMPRA maps to ENTRADA_COMPRA and any other type to ENTRADA_TRASPASO. TALLER
                    // then overrides both origin and catalog id just below.
                    ajustesAlmacen.origen = orden.tipoOrden == TipoOrden.COMPRA ? OrigenAjuste.ENTRADA_COMPRA : OrigenAjuste.ENTRADA_TRASPASO;

                    if (orden.tipoOrden == TipoOrden.TALLER)
                    {
                        ajustesAlmacen.origen = OrigenAjuste.ENTRADA_TALLER;
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 35};
                    }


                    if (idLinea == 104)
                    {
                        cantidadActual = 0;
                        existenciaPosterior = 0;
                    }
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = orden.idOrden;
                    ajustesAlmacen.numeroOrigen = orden.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoOrden.productoReferencia;
                    // Logs the increment, not the cumulative cantidadSurtida sent by the caller.
                    ajustesAlmacen.cantidad = cantidadParaSurtir;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoOrden.cantidadVenta;
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajustesAlmacen, tipoConexion);

                }
            }
            return 0;
        }

        /// <summary>
        /// Uniform counterpart of guardarMovimientosOrdenSurtida. The order line's idProducto
        /// serves as the uniform id for reading and writing existence. After the lookups, the only
        /// skip is an increment larger than what is pending, and there is no idLinea check. The log
        /// is an ENTRADA with catalog id 1 and origin ENTRADA_COMPRA_UNIFORMES.
        /// </summary>
        public int guardarMovimientosOrdenSurtidaUniforme(Orden orden, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            double cantidadRestantePorSurtir = 0.0;
            double cantidadParaSurtir = 0.0;
            foreach (ProductoOrden productoOrden in orden.productosSurtidosOrden)
            {
                if (productoOrden.estatusProducto == EstatusProductoOrden.NO_ESTA_EN_ORDEN || productoOrden.cantidadSurtida == 0)
                {
                    continue;
                }

                parameters.Clear();
                parameters.Add(new MySqlParameter("@idUniforme", productoOrden.idProducto));
                parameters.Add(new MySqlParameter("@idSucursal", orden.sucursal.idSucursal));
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistenciaUniforme().ToString(), tipoConexion);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    cantidadActual = existenciaActual;
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@cantidadSurtida", productoOrden.cantidadSurtida));
                    parameters.Add(new MySqlParameter("@idProductoOrden", productoOrden.idProductoOrden));
                    dt = ExecuteReaderParameters(selectCantidadSurtir.ToString(), tipoConexion);
                    if (dt.Rows.Count == 0)
                    {
                        continue;
                    }
                    row = dt.Rows[0];
                    cantidadRestantePorSurtir = double.Parse(row["cantidadPendienteSurtir"].ToString());
                    cantidadParaSurtir = double.Parse(row["cantidadParaSurtir"].ToString());

                    // Only an increment above the pending amount is skipped at this point.
                    if (cantidadParaSurtir > cantidadRestantePorSurtir)
                    {
                        continue;
                    }

                    existenciaPosterior = existenciaActual + productoOrden.cantidadVenta * cantidadParaSurtir;
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idUniforme", productoOrden.idProducto));
                    parameters.Add(new MySqlParameter("@idSucursal", productoOrden.idSucursal));
                    ExecuteNonQuery(updateExistenciaUniformes.ToString(), tipoConexion, "");

                    ajustesAlmacen = new AjustesAlmacen();
                    ajustesAlmacen.idProducto = productoOrden.idProducto;
                    ajustesAlmacen.idSucursal = productoOrden.idSucursal;
                    ajustesAlmacen.descripcion = "ORDEN UNIFORME " + orden.consecutivo.ToString();
                    ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 1 };
                    ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                    ajustesAlmacen.origen = OrigenAjuste.ENTRADA_COMPRA_UNIFORMES;
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = orden.idOrden;
                    ajustesAlmacen.numeroOrigen = orden.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoOrden.productoReferencia;
                    ajustesAlmacen.cantidad = cantidadParaSurtir;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoOrden.cantidadVenta;
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajustesAlmacen, tipoConexion);
                }
            }
            return 0;
        }

        /// <summary>
        /// A return adds cantidadVenta × cantidadDevolver to the return's branch, and a cancelled
        /// return subtracts the same amount. The log starts as an ENTRADA with catalog id 3 and the
        /// DEVOLUCION or DEVOLUCION LIBRE wording. A cancellation overwrites it with a SALIDA, id
        /// 28.
        /// </summary>
        public int guardarMovimientosDevolucion(Devolucion devolucion, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;
           
            foreach (ProductoDevolucion productoDevolucion in devolucion.productosDevolucion)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idProducto", productoDevolucion.productoReferencia));
                parameters.Add(new MySqlParameter("@idSucursal", devolucion.sucursal.idSucursal));
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), tipoConexion);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    idLinea = int.Parse(row["idLinea"].ToString());
                    cantidadActual = existenciaActual;
                    // Example: existence 4, cantidadVenta 1 and cantidadDevolver 2 give 6 for a
                    // return and 2 when that return is cancelled.
                    if (devolucion.estatus == EstatusVentas.CANCELADO)
                    {
                        existenciaPosterior = existenciaActual - productoDevolucion.cantidadVenta * productoDevolucion.cantidadDevolver;
                    }
                    else
                    {
                        existenciaPosterior = existenciaActual + productoDevolucion.cantidadVenta * productoDevolucion.cantidadDevolver;
                    }
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idProducto", productoDevolucion.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", devolucion.sucursal.idSucursal));
                    if (idLinea != 104)
                    {
                        ExecuteNonQuery(update.ToString(), tipoConexion, "");
                    }

                    ajustesAlmacen = new AjustesAlmacen();
                    ajustesAlmacen.idProducto = productoDevolucion.idProducto;
                    ajustesAlmacen.idSucursal = devolucion.sucursal.idSucursal;
                    ajustesAlmacen.descripcion = "DEVOLUCION: " + devolucion.consecutivo.ToString();
                    // The LIBRE wording applies when elemento is ElementoDevolucion.DEVOLUCION.
                    // The cancellation text below replaces either wording.
                    if(devolucion.elemento == ElementoDevolucion.DEVOLUCION)
                    {
                        ajustesAlmacen.descripcion = "DEVOLUCION LIBRE: " + devolucion.consecutivo.ToString();
                    }
                    ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 3 };
                    ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                    ajustesAlmacen.origen = OrigenAjuste.DEVOLUCIONES;
                    if (devolucion.estatus == EstatusVentas.CANCELADO)
                    {
                        ajustesAlmacen.descripcion = "CANCELACION DEVOLUCION: " + devolucion.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 28 };
                        ajustesAlmacen.tipo = TipoAjuste.SALIDA;
                        ajustesAlmacen.origen = OrigenAjuste.DEVOLUCIONES;
                    }
                    if (idLinea == 104)
                    {
                        cantidadActual = 0;
                        existenciaPosterior = 0;
                    }
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = devolucion.idDevolucion;
                    ajustesAlmacen.numeroOrigen = devolucion.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoDevolucion.productoReferencia;
                    ajustesAlmacen.cantidad = productoDevolucion.cantidad;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoDevolucion.cantidadVenta;
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajustesAlmacen, tipoConexion);
                }
            }
            return 0;
        }

        /// <summary>
        /// Maps the remission type's description to an origin by exact string match, accents and
        /// case included. Any other text falls to NINGUNO.
        /// </summary>
        private OrigenAjuste obtenerOrigenRemision(CatalogoTipoRemision catalogoTipoRemision)
        {
            switch (catalogoTipoRemision.descripcion)
            {
                case "PEDIDO":
                    return OrigenAjuste.PEDIDO;
                case "CRÉDITO":
                    return OrigenAjuste.CREDITO;
                case "NOTA SIN ENVÍO":
                    return OrigenAjuste.NOTA_SIN_ENVIO;
                case "TRASPASO":
                    return OrigenAjuste.TRASPASOS;
                case "CLIENTE SE LO LLEVA":
                    return OrigenAjuste.CLIENTE_SE_LO_LLEVA;
                default:
                    return OrigenAjuste.NINGUNO;
            }
        }
        /// <summary>
        /// Turns the remission type id into the label used in shipment descriptions. Ids 1 to 4 get
        /// their names, which are among the texts obtenerOrigenRemision recognises; any other id
        /// gets "RCN".
        /// </summary>
        private string cadenaTipoRemision(CatalogoTipoRemision catalogoTipoRemision)
        {
            switch (catalogoTipoRemision.idTipo)
            {
                 case 1:
                     return "PEDIDO";
                 case 2:
                     return "CRÉDITO";
                 case 3:
                     return "NOTA SIN ENVÍO";
                 case 4:
                     return "CLIENTE SE LO LLEVA";
                 default:
                     return "RCN";
            }
        }
        /// <summary>
        /// Applies one adjustment whose descriptive fields the caller has already filled in. It
        /// only computes cantidadAnterior and cantidadPosterior from the current existence, adding
        /// for ENTRADA and subtracting for any other tipo, then writes the stock and inserts the
        /// record. When no existence row exists for productoReferenciado at idSucursal, nothing is
        /// written or logged. The return value is 0 in both cases.
        /// </summary>
        public int guardarMovimientosAjustesAlmacen(AjustesAlmacen ajustesAlmacen, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idProducto", ajustesAlmacen.productoReferenciado));
            parameters.Add(new MySqlParameter("@idSucursal", ajustesAlmacen.idSucursal));
            DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), tipoConexion);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                existenciaActual = double.Parse(row["existenciaActual"].ToString());
                idLinea = int.Parse(row["idLinea"].ToString());
                cantidadActual = existenciaActual;
                if (ajustesAlmacen.tipo == TipoAjuste.ENTRADA)
                {
                    existenciaPosterior = existenciaActual + ajustesAlmacen.cantidadVenta * ajustesAlmacen.cantidad;
                }
                else
                {
                    existenciaPosterior = existenciaActual - ajustesAlmacen.cantidadVenta * ajustesAlmacen.cantidad;
                }

                // Here the zeroing runs before the parameters are built, so @existencia would be
                // 0, but for idLinea 104 the update below is skipped, so that value never reaches
                // the table.
                if (idLinea == 104)
                {
                    cantidadActual = 0;
                    existenciaPosterior = 0;
                }
                ajustesAlmacen.cantidadAnterior = cantidadActual;
                ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                parameters.Clear();
                parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                parameters.Add(new MySqlParameter("@idProducto", ajustesAlmacen.productoReferenciado));
                parameters.Add(new MySqlParameter("@idSucursal", ajustesAlmacen.idSucursal));

                if (idLinea != 104)
                {
                    ExecuteNonQuery(update.ToString(), tipoConexion, "");
                }

                // entityAdd also writes the new consecutive back onto the caller's ajustesAlmacen.
                this.entityAdd(ajustesAlmacen, tipoConexion);
            }
            return 0;
        }

        /// <summary>
        /// Internal-use variant, always on TipoConexion.GENERAL. Normal use subtracts (SALIDA,
        /// catalog id 6) and a cancellation adds back (ENTRADA, id 27).
        /// </summary>
        public int guardarMovimientosUsoInterno(UsoInterno usoInterno)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;
            foreach (ProductoUsoInterno productoUsoInterno in usoInterno.productosUsoInterno)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idProducto", productoUsoInterno.productoReferencia));
                parameters.Add(new MySqlParameter("@idSucursal", usoInterno.sucursal.idSucursal));
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), TipoConexion.GENERAL);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    idLinea = int.Parse(row["idLinea"].ToString());
                    cantidadActual = existenciaActual;
                    // Example: existence 12, cantidadVenta 1 and cantidad 2 give 10 for the use
                    // and 14 when a use is cancelled.
                    if (usoInterno.estatus == EstatusUsoInterno.CANCELADO)
                    {
                        existenciaPosterior = existenciaActual + productoUsoInterno.cantidadVenta * productoUsoInterno.cantidad;
                    }
                    else
                    {
                        existenciaPosterior = existenciaActual - productoUsoInterno.cantidadVenta * productoUsoInterno.cantidad;
                    }
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idProducto", productoUsoInterno.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", usoInterno.sucursal.idSucursal));

                    if (idLinea != 104)
                    {
                        ExecuteNonQuery(update.ToString(), TipoConexion.GENERAL, "");
                    }

                    ajustesAlmacen = new AjustesAlmacen();
                    ajustesAlmacen.idProducto = productoUsoInterno.idProducto;
                    ajustesAlmacen.origen = OrigenAjuste.USO_INTERNO;
                    // tipo starts as SALIDA and only the cancellation branch switches it to
                    // ENTRADA.
                    ajustesAlmacen.tipo = TipoAjuste.SALIDA;
                    if (usoInterno.estatus == EstatusUsoInterno.CANCELADO)
                    {
                        ajustesAlmacen.descripcion = "CANCELACIÓN USO INTERNO: " + usoInterno.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 27 };
                        ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                    }
                    else
                    {
                        ajustesAlmacen.descripcion = "USO INTERNO: " + usoInterno.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 6 };
                    }
                    if (idLinea == 104)
                    {
                        cantidadActual = 0;
                        existenciaPosterior = 0;
                    }
                    ajustesAlmacen.idSucursal = usoInterno.sucursal.idSucursal;
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = usoInterno.idUsoInterno;
                    ajustesAlmacen.numeroOrigen = usoInterno.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoUsoInterno.productoReferencia;
                    ajustesAlmacen.cantidad = productoUsoInterno.cantidad;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoUsoInterno.cantidadVenta;
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajustesAlmacen, TipoConexion.GENERAL);
                }
            }
            return 0;
        }

        /// <summary>
        /// Damaged material always adds cantidadVenta × cantidadDaniada to the branch's existence
        /// and logs an ENTRADA with catalog id 20. No status is checked, so there is no
        /// cancellation direction.
        /// </summary>
        public int guardarMovimientosMaterialDaniado(MaterialDaniado materialDaniado, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;
            foreach (ProductoMaterialDaniado productoMaterialDaniado in materialDaniado.productosMaterialDaniado)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idProducto", productoMaterialDaniado.productoReferencia));
                parameters.Add(new MySqlParameter("@idSucursal", materialDaniado.sucursal.idSucursal));
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), tipoConexion);

                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    idLinea = int.Parse(row["idLinea"].ToString());
                    cantidadActual = existenciaActual;
                    
                    // Example: existence 5, cantidadVenta 1 and cantidadDaniada 2 give 7.
                    existenciaPosterior = existenciaActual + productoMaterialDaniado.cantidadVenta * productoMaterialDaniado.cantidadDaniada;
                  
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idProducto", productoMaterialDaniado.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", materialDaniado.sucursal.idSucursal));

                    if (idLinea != 104)
                    {
                        ExecuteNonQuery(update.ToString(), tipoConexion, "");
                    }

                    ajustesAlmacen = new AjustesAlmacen();
                    ajustesAlmacen.idProducto = productoMaterialDaniado.idProducto;
                    ajustesAlmacen.idSucursal = materialDaniado.sucursal.idSucursal;
                    // consecutivoOrigen is zero-padded to five digits, so 42 becomes 00042. origen
                    // is written with its ToString form.
                    ajustesAlmacen.descripcion = "MATERIAL DANIADO: " + materialDaniado.consecutivo.ToString() + ", " + materialDaniado.origen.ToString() +": " + materialDaniado.consecutivoOrigen.ToString("00000");
                    ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 20 };
                    ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                    ajustesAlmacen.origen = OrigenAjuste.MATERIAL_DANIADO;
                   
                    if (idLinea == 104)
                    {
                        cantidadActual = 0;
                        existenciaPosterior = 0;
                    }
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = materialDaniado.idMaterialDaniado;
                    ajustesAlmacen.numeroOrigen = materialDaniado.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoMaterialDaniado.productoReferencia;
                    ajustesAlmacen.cantidad = productoMaterialDaniado.cantidadDaniada;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoMaterialDaniado.cantidadVenta;
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajustesAlmacen, tipoConexion);
                }
            }
            return 0;
        }

        /// <summary>
        /// Employee acquisition subtracts stock (SALIDA, id 26) and its cancellation adds it back
        /// (ENTRADA, id 25). Every statement runs on TipoConexion.GENERAL whatever tipoConexion is
        /// passed. A null or empty product list makes the call return 0 without any query.
        /// </summary>
        public int guardarMovimientosAdquisicion(AdquisicionEmpleado adquisicionEmpleado, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;

            if (adquisicionEmpleado.productosAdquisicion != null && adquisicionEmpleado.productosAdquisicion.Count() > 0)
            {
                foreach (ProductoAdquisicion productoAdquisicion in adquisicionEmpleado.productosAdquisicion)
                {
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@idProducto", productoAdquisicion.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", adquisicionEmpleado.sucursal.idSucursal));
                    DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), TipoConexion.GENERAL);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        existenciaActual = double.Parse(row["existenciaActual"].ToString());
                        idLinea = int.Parse(row["idLinea"].ToString());
                        cantidadActual = existenciaActual;
                        // Example: existence 9, cantidadVenta 1 and cantidad 3 give 6 for an
                        // acquisition and 12 for a cancellation.
                        if (adquisicionEmpleado.estatus == EstatusAdquisicion.CANCELADO)
                        {
                            existenciaPosterior = existenciaActual + productoAdquisicion.cantidadVenta * productoAdquisicion.cantidad;
                        }
                        else
                        {
                            existenciaPosterior = existenciaActual - productoAdquisicion.cantidadVenta * productoAdquisicion.cantidad;
                        }
                        parameters.Clear();
                        parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                        parameters.Add(new MySqlParameter("@idProducto", productoAdquisicion.productoReferencia));
                        parameters.Add(new MySqlParameter("@idSucursal", adquisicionEmpleado.sucursal.idSucursal));

                        if (idLinea != 104)
                        {
                            ExecuteNonQuery(update.ToString(), TipoConexion.GENERAL, "");
                        }

                        ajustesAlmacen = new AjustesAlmacen();
                        ajustesAlmacen.idProducto = productoAdquisicion.idProducto;
                        // The SALIDA defaults are set first and only the cancellation branch
                        // replaces text, tipo and catalog id.
                        ajustesAlmacen.descripcion = "ADQUISICION: " + adquisicionEmpleado.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 26 };
                        ajustesAlmacen.tipo = TipoAjuste.SALIDA;
                        if (adquisicionEmpleado.estatus == EstatusAdquisicion.CANCELADO)
                        {
                            ajustesAlmacen.descripcion = "CANCELACION ADQUISICION: " + adquisicionEmpleado.consecutivo.ToString();
                            ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                            ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 25 };
                        }
                        ajustesAlmacen.origen = OrigenAjuste.ADQUISICION;
                        if (idLinea == 104)
                        {
                            cantidadActual = 0;
                            existenciaPosterior = 0;
                        }
                        ajustesAlmacen.idSucursal = adquisicionEmpleado.sucursal.idSucursal;
                        ajustesAlmacen.fecha = DateTime.Now;
                        ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                        ajustesAlmacen.idOrigen = adquisicionEmpleado.idAdquisicionEmpleado;
                        ajustesAlmacen.numeroOrigen = adquisicionEmpleado.consecutivo;
                        ajustesAlmacen.productoReferenciado = productoAdquisicion.productoReferencia;
                        ajustesAlmacen.cantidad = productoAdquisicion.cantidad;
                        ajustesAlmacen.cantidadAnterior = cantidadActual;
                        ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                        ajustesAlmacen.cantidadVenta = productoAdquisicion.cantidadVenta;
                        ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                        entityAdd(ajustesAlmacen,TipoConexion.GENERAL);

                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Consumption uses the same movements as guardarMovimientosAdquisicion: ids 26 and 25,
        /// origin ADQUISICION and the ADQUISICION wording. It adds a "UNIFORME " prefix when
        /// codigoConcepto is "014", and the status is compared with EstatusPrestamo.CANCELADO.
        /// </summary>
        public int guardarMovimientosConsumo(Consumo consumo, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;

            // Keeps the items whose codigoProducto has non-blank text. When at least one remains,
            // each gets idProducto copied from productoReferencia and the filtered list replaces
            // consumo.productos on the caller's object. When none remains, consumo.productos is
            // left as it was.
            var productos = consumo.productos.Where(x => x.codigoProducto.Trim().Length > 0).ToList();
            if(productos != null && productos.Count() > 0)
            {
                productos.ForEach(x => x.idProducto = x.productoReferencia);

                consumo.productos = productos;
            }

            if (consumo.productos != null && consumo.productos.Count() > 0)
            {
                string masContexto = "";

                // Equals is called on codigoConcepto, so a null code throws here.
                if(consumo.codigoConcepto.Equals("014"))
                {
                    masContexto = "UNIFORME ";
                }

                foreach (ProductoConsumo productoConsumo in consumo.productos)
                {
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@idProducto", productoConsumo.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", consumo.sucursal.idSucursal));
                    DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), TipoConexion.GENERAL);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        existenciaActual = double.Parse(row["existenciaActual"].ToString());
                        idLinea = int.Parse(row["idLinea"].ToString());
                        cantidadActual = existenciaActual;
                        // Example: existence 7, cantidadVenta 2 and cantidad 1 give 5, and a
                        // cancelled consumption gives 9.
                        if (consumo.estatus == EstatusPrestamo.CANCELADO)
                        {
                            existenciaPosterior = existenciaActual + productoConsumo.cantidadVenta * productoConsumo.cantidad;
                        }
                        else
                        {
                            existenciaPosterior = existenciaActual - productoConsumo.cantidadVenta * productoConsumo.cantidad;
                        }
                        parameters.Clear();
                        parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                        parameters.Add(new MySqlParameter("@idProducto", productoConsumo.productoReferencia));
                        parameters.Add(new MySqlParameter("@idSucursal", consumo.sucursal.idSucursal));

                        if (idLinea != 104)
                        {
                            ExecuteNonQuery(update.ToString(), TipoConexion.GENERAL, "");
                        }

                        ajustesAlmacen = new AjustesAlmacen();
                        ajustesAlmacen.idProducto = productoConsumo.idProducto;
                        ajustesAlmacen.descripcion = masContexto + "ADQUISICION: " + consumo.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 26 };
                        ajustesAlmacen.tipo = TipoAjuste.SALIDA;
                        if (consumo.estatus == EstatusPrestamo.CANCELADO)
                        {
                            ajustesAlmacen.descripcion = masContexto +  "CANCELACION ADQUISICION: " + consumo.consecutivo.ToString();
                            ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                            ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 25 };
                        }
                        ajustesAlmacen.origen = OrigenAjuste.ADQUISICION;
                        if (idLinea == 104)
                        {
                            cantidadActual = 0;
                            existenciaPosterior = 0;
                        }
                        ajustesAlmacen.idSucursal = consumo.sucursal.idSucursal;
                        ajustesAlmacen.fecha = DateTime.Now;
                        ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                        ajustesAlmacen.idOrigen = consumo.idConsumo;
                        ajustesAlmacen.numeroOrigen = consumo.consecutivo;
                        ajustesAlmacen.productoReferenciado = productoConsumo.productoReferencia;
                        ajustesAlmacen.cantidad = productoConsumo.cantidad;
                        ajustesAlmacen.cantidadAnterior = cantidadActual;
                        ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                        ajustesAlmacen.cantidadVenta = productoConsumo.cantidadVenta;
                        ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                        entityAdd(ajustesAlmacen, TipoConexion.GENERAL);

                    }
                }
            }
            return 0;
        }


        /// <summary>
        /// A vale adds stock (ENTRADA, catalog id 3) and a cancelled vale subtracts it (SALIDA, id
        /// 5). The origin is DEVOLUCIONES either way. A null product list skips everything and
        /// returns 0.
        /// </summary>
        public int guardarMovimientosVale(Vale vale, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;

            if (vale.productosVale != null)
            {
                foreach (ProductoVale productoVale in vale.productosVale)
                {
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@idProducto", productoVale.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", vale.sucursal.idSucursal));
                    DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), TipoConexion.GENERAL);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        existenciaActual = double.Parse(row["existenciaActual"].ToString());
                        idLinea = int.Parse(row["idLinea"].ToString());
                        cantidadActual = existenciaActual;
                        // The signs are the opposite of the sale-type methods: here the normal
                        // status adds and CANCELADO subtracts.
                        if (vale.estatus == EstatusMovimientoFinanciero.CANCELADO)
                        {
                            existenciaPosterior = existenciaActual - productoVale.cantidadVenta * productoVale.cantidad;
                        }
                        else
                        {
                            existenciaPosterior = existenciaActual + productoVale.cantidadVenta * productoVale.cantidad;
                        }
                        parameters.Clear();
                        parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                        parameters.Add(new MySqlParameter("@idProducto", productoVale.productoReferencia));
                        parameters.Add(new MySqlParameter("@idSucursal", vale.sucursal.idSucursal));

                        if (idLinea != 104)
                        {
                            ExecuteNonQuery(update.ToString(), TipoConexion.GENERAL, "");
                        }

                        ajustesAlmacen = new AjustesAlmacen();
                        ajustesAlmacen.idProducto = productoVale.idProducto;
                        ajustesAlmacen.descripcion = "VALE: " + vale.consecutivo.ToString();
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 3 };
                        ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                        
                        if (vale.estatus == EstatusMovimientoFinanciero.CANCELADO)
                        {
                            ajustesAlmacen.descripcion = "CANCELACION VALE: " + vale.consecutivo.ToString();
                            ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 5 };
                            ajustesAlmacen.tipo = TipoAjuste.SALIDA;                            
                        }
                        if (idLinea == 104)
                        {
                            cantidadActual = 0;
                            existenciaPosterior = 0;
                        }
                        ajustesAlmacen.origen = OrigenAjuste.DEVOLUCIONES;
                        ajustesAlmacen.idSucursal = vale.sucursal.idSucursal;
                        ajustesAlmacen.fecha = DateTime.Now;
                        ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                        ajustesAlmacen.idOrigen = vale.idVale;
                        ajustesAlmacen.numeroOrigen = vale.consecutivo;
                        ajustesAlmacen.productoReferenciado = productoVale.productoReferencia;
                        ajustesAlmacen.cantidad = productoVale.cantidad;
                        ajustesAlmacen.cantidadAnterior = cantidadActual;
                        ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                        ajustesAlmacen.cantidadVenta = productoVale.cantidadVenta;
                        ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                        entityAdd(ajustesAlmacen, TipoConexion.GENERAL);

                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Writes the reverse of each supplied movement. tipo is flipped on the caller's DTO and
        /// stock moves by cantidadVenta × cantidad in the new direction. Description, catalog id
        /// and origin are copied unchanged. Returns the number of inserted log rows: for example,
        /// three DTOs of which two have an existence row and insert successfully give 2.
        /// </summary>
        public int guardarMovimientosContrarios(List<MovimientoContrarioDTO> movimientosContrarios, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;
            int numeroMovimientos = 0;

            if (movimientosContrarios != null)
            {
                foreach (MovimientoContrarioDTO movimientoContrario in movimientosContrarios)
                {
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@idProducto", movimientoContrario.productoReferenciado));
                    parameters.Add(new MySqlParameter("@idSucursal", movimientoContrario.idSucursal));
                    DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), TipoConexion.GENERAL);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        existenciaActual = double.Parse(row["existenciaActual"].ToString());
                        idLinea = int.Parse(row["idLinea"].ToString());
                        cantidadActual = existenciaActual;
                        // SALIDA becomes ENTRADA and any other value becomes SALIDA. After the
                        // flip the DTO holds the new direction, so passing the same list again
                        // would reverse it back.
                        if(movimientoContrario.tipo == TipoAjuste.SALIDA)
                        {
                            movimientoContrario.tipo = TipoAjuste.ENTRADA;
                        }
                        else
                        {
                            movimientoContrario.tipo = TipoAjuste.SALIDA;
                        }
                        if (movimientoContrario.tipo == TipoAjuste.SALIDA)
                        {
                            existenciaPosterior = existenciaActual - movimientoContrario.cantidadVenta * movimientoContrario.cantidad;
                        }
                        else
                        {
                            existenciaPosterior = existenciaActual + movimientoContrario.cantidadVenta * movimientoContrario.cantidad;
                        }
                        parameters.Clear();
                        parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                        parameters.Add(new MySqlParameter("@idProducto", movimientoContrario.productoReferenciado));
                        parameters.Add(new MySqlParameter("@idSucursal", movimientoContrario.idSucursal));

                        if (idLinea != 104)
                        {
                            ExecuteNonQuery(update.ToString(), TipoConexion.GENERAL, "");
                        }

                        ajustesAlmacen = new AjustesAlmacen();
                        ajustesAlmacen.idProducto = movimientoContrario.idProducto;
                        ajustesAlmacen.descripcion = movimientoContrario.descripcion;
                        // The catalog id is taken from the DTO as given, not switched to match the
                        // flipped direction.
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = movimientoContrario.idCatalogoMovimiento };
                       

                        if (idLinea == 104)
                        {
                            cantidadActual = 0;
                            existenciaPosterior = 0;
                        }
                        ajustesAlmacen.origen = movimientoContrario.origen;
                        ajustesAlmacen.idSucursal = movimientoContrario.idSucursal;
                        ajustesAlmacen.fecha = DateTime.Now;
                        ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                        ajustesAlmacen.idOrigen = movimientoContrario.idOrigen;
                        ajustesAlmacen.numeroOrigen = movimientoContrario.consecutivo;
                        ajustesAlmacen.productoReferenciado = movimientoContrario.productoReferenciado;
                        ajustesAlmacen.cantidad = movimientoContrario.cantidad;
                        ajustesAlmacen.cantidadAnterior = cantidadActual;
                        ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                        ajustesAlmacen.cantidadVenta = movimientoContrario.cantidadVenta;
                        ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                        // tipo is assigned last, from the already flipped DTO, so the log and the
                        // stock change agree.
                        ajustesAlmacen.tipo = movimientoContrario.tipo;
                        long vResult = entityAdd(ajustesAlmacen, TipoConexion.GENERAL);
                        // entityAdd returns 1 or 0, so this counts successful inserts.
                        numeroMovimientos += (int)vResult;
                    }
                }
            }
            return numeroMovimientos;
        }

        /// <summary>
        /// Takes back stock that an order had added. For every line in productosOrden, with no
        /// status or quantity filter, it subtracts cantidadVenta × cantidadSolicitada. The log is a
        /// SALIDA with catalog id 12, or id 36 with origin ENTRADA_TALLER for TALLER orders.
        /// </summary>
        public int guardarMovimientosOrdenQuitarSurtido(Orden orden, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            double cantidadAtraer = 0.0;
            double cantidadQuitar = 0.0;
            int idLinea = 0;
            foreach (ProductoOrden productoOrden in orden.productosOrden)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idProducto", productoOrden.productoReferencia));
                parameters.Add(new MySqlParameter("@idSucursal", orden.sucursal.idSucursal));
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), tipoConexion);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    idLinea = int.Parse(row["idLinea"].ToString());
                    cantidadActual = existenciaActual;
                    existenciaPosterior = existenciaActual - productoOrden.cantidadVenta * productoOrden.cantidadSolicitada;
                    // The logged cantidad is this product of both factors, while the other methods
                    // log the unit count. For example, cantidadVenta 2 and cantidadSolicitada 5
                    // subtract 10 and log 10.
                    cantidadAtraer = productoOrden.cantidadVenta * productoOrden.cantidadSolicitada;
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idProducto", productoOrden.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", productoOrden.idSucursal));

                    if (idLinea != 104)
                    {
                        int changedRows = ExecuteNonQuery(update.ToString(), tipoConexion, "");
                    }

                    ajustesAlmacen = new AjustesAlmacen();
                    ajustesAlmacen.idProducto = productoOrden.idProducto;
                    ajustesAlmacen.idSucursal = productoOrden.idSucursal;
                    // Same wording rule as the delivery log, prefixed with "SURTIDO REGRESADO - ".
                    // A TALLER order reads "... ORDEN TRASPASO TALLER n".
                    ajustesAlmacen.descripcion = "SURTIDO REGRESADO - ORDEN " + (orden.tipoOrden == TipoOrden.COMPRA ? "COMPRA " : "TRASPASO ") + (orden.tipoOrden == TipoOrden.TALLER ? "TALLER " : "") + orden.consecutivo.ToString();
                    ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 12 };
                    ajustesAlmacen.tipo = TipoAjuste.SALIDA;
                    ajustesAlmacen.origen = orden.tipoOrden == TipoOrden.COMPRA ? OrigenAjuste.ENTRADA_COMPRA : OrigenAjuste.ENTRADA_TRASPASO; 
                    if (idLinea == 104)
                    {
                        cantidadActual = 0;
                        existenciaPosterior = 0;
                    }
                    // Applied after the 104 zeroing, and it changes only the origin and catalog
                    // id.
                    if (orden.tipoOrden == TipoOrden.TALLER)
                    {
                        ajustesAlmacen.origen = OrigenAjuste.ENTRADA_TALLER;
                        ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 36 };
                    }
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = orden.idOrden;
                    ajustesAlmacen.numeroOrigen = orden.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoOrden.productoReferencia;
                    ajustesAlmacen.cantidad = cantidadAtraer;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoOrden.cantidadVenta;
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajustesAlmacen, tipoConexion);
                }
            }
            return 0;
        }

        /// <summary>
        /// Uniform counterpart keyed by idUniforme, taken from the order line's idProducto, with no
        /// idLinea check. It subtracts cantidadVenta × cantidadSolicitada and logs a SALIDA, id 12,
        /// with origin ENTRADA_COMPRA_UNIFORMES.
        /// </summary>
        public int guardarMovimientosOrdenQuitarSurtidoUniforme(Orden orden, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            double cantidadAtraer = 0.0;
            double cantidadQuitar = 0.0;
            foreach (ProductoOrden productoOrden in orden.productosOrden)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idUniforme", productoOrden.idProducto));
                parameters.Add(new MySqlParameter("@idSucursal", orden.sucursal.idSucursal));
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistenciaUniforme().ToString(), tipoConexion);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    cantidadActual = existenciaActual;
                    existenciaPosterior = existenciaActual - productoOrden.cantidadVenta * productoOrden.cantidadSolicitada;
                    cantidadAtraer = productoOrden.cantidadVenta * productoOrden.cantidadSolicitada;
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idUniforme", productoOrden.idProducto));
                    parameters.Add(new MySqlParameter("@idSucursal", productoOrden.idSucursal));
                    ExecuteNonQuery(updateExistenciaUniformes.ToString(), tipoConexion, "");

                    ajustesAlmacen = new AjustesAlmacen();
                    ajustesAlmacen.idProducto = productoOrden.idProducto;
                    ajustesAlmacen.idSucursal = productoOrden.idSucursal;
                    ajustesAlmacen.descripcion = "SURTIDO REGRESADO - ORDEN UNIFORME " + orden.consecutivo.ToString();
                    ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 12 };
                    ajustesAlmacen.tipo = TipoAjuste.SALIDA;
                    ajustesAlmacen.origen = OrigenAjuste.ENTRADA_COMPRA_UNIFORMES;
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = orden.idOrden;
                    ajustesAlmacen.numeroOrigen = orden.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoOrden.productoReferencia;
                    ajustesAlmacen.cantidad = cantidadAtraer;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoOrden.cantidadVenta;
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajustesAlmacen, tipoConexion);
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the shipped quantity of an undelivered order to each item's branch. It adds
        /// cantidadVenta × cantidadEnviar and logs an ENTRADA with catalog id 3.
        /// </summary>
        public int guardarMovimientosRemisionNoEntregado(RemisionDTO remisionDTO, IEnumerable<ProductoEnvio> productosEnvio, TipoConexion tipoConexion, bool vieneDeModificacion = false)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;
            foreach (ProductoEnvio productoRemision in productosEnvio)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idProducto", productoRemision.productoReferencia));
                parameters.Add(new MySqlParameter("@idSucursal", productoRemision.idSucursal));
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), tipoConexion);

                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    idLinea = int.Parse(row["idLinea"].ToString());
                    cantidadActual = existenciaActual;
                    // cantidadVenta is taken from the existence row's own cantidadVenta column and
                    // written back onto the caller's item, so the value the item arrived with is
                    // not used.
                    productoRemision.cantidadVenta = double.Parse(row["cantidadVenta"].ToString());
                    // Example: existence 3, a row cantidadVenta of 2 and cantidadEnviar 4 give 11.
                    existenciaPosterior = existenciaActual + productoRemision.cantidadVenta * productoRemision.cantidadEnviar;
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idProducto", productoRemision.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", productoRemision.idSucursal));

                    if (idLinea != 104)
                    {
                        ExecuteNonQuery(update.ToString(), tipoConexion, "");
                    }

                    ajustesAlmacen = new AjustesAlmacen();
                    ajustesAlmacen.idProducto = productoRemision.idProducto;
                    ajustesAlmacen.idSucursal = productoRemision.idSucursal;
                    ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 3 };
                    ajustesAlmacen.tipo = TipoAjuste.ENTRADA;
                    ajustesAlmacen.origen = OrigenAjuste.DEVOLUCIONES;
                    // The origin set to DEVOLUCIONES just above is replaced by PEDIDO on the next
                    // line, and PEDIDO is the value stored.
                    ajustesAlmacen.descripcion += $"PEDIDO NO ENTREGADO - {remisionDTO.consecutivo}";
                    ajustesAlmacen.origen = OrigenAjuste.PEDIDO;
                    
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = remisionDTO.idRemision;
                    ajustesAlmacen.numeroOrigen = remisionDTO.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoRemision.productoReferencia;
                    ajustesAlmacen.cantidad = productoRemision.cantidadEnviar;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoRemision.cantidadVenta;
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajustesAlmacen, tipoConexion);
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns true when no record exists yet for the element id and type, false when at least
        /// one does. A null result table also counts as none. The element type is sent as its int
        /// value.
        /// </summary>
        public bool validarAjusteMovimiento(AjusteAlmacenElemento ajusteAlmacenElemento)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento",ajusteAlmacenElemento.idElemento));
            parameters.Add(new MySqlParameter("@tipoElemento",(int)ajusteAlmacenElemento.tipoElemento));

            DataTable dataTable = ExecuteReaderParameters(new ConsultaAjusteAlmacen().validarAjusteMovimientoExistente().ToString(),TipoConexion.GENERAL);

            if(dataTable != null && dataTable.Rows.Count > 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Inserts an element record with its type as int, numeroViaje and usuarioCreacion on the
        /// GENERAL connection. It returns the same object it received, unchanged, so the return
        /// value does not show whether a row was inserted.
        /// </summary>
        public AjusteAlmacenElemento insertarAjusteMovimiento(AjusteAlmacenElemento ajusteAlmacenElemento)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idElemento", ajusteAlmacenElemento.idElemento));
            parameters.Add(new MySqlParameter("@tipoElemento", (int)ajusteAlmacenElemento.tipoElemento));
            parameters.Add(new MySqlParameter("@numeroViaje", ajusteAlmacenElemento.numeroViaje));
            parameters.Add(new MySqlParameter("@usuarioCreacion", ajusteAlmacenElemento.usuarioCreacion));
            int result = ExecuteNonQuery(new ConsultaAjusteAlmacen().insertarAjusteMovimiento().ToString(),TipoConexion.GENERAL, "");

            return ajusteAlmacenElemento;
        }


        /// <summary>
        /// Production at the logged-in user's current branch. Items flagged esBase are consumed:
        /// cantidadVenta × producto.cantidad is subtracted and logged as SALIDA. All other items
        /// are produced: cantidadVenta × cantidadProducida is added and logged as ENTRADA. Every
        /// entry uses catalog id 13. Returns how many items had an existence row, not how many
        /// inserts succeeded.
        /// </summary>
        public int guardarMovimientosProduccion(Produccion produccion, TipoConexion tipoConexion)
        {
            int result = 0;
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            AjustesAlmacen ajustesAlmacen = null;
            double existenciaActual = 0.0;
            double cantidadActual = 0.0;
            double existenciaPosterior = 0.0;
            int idLinea = 0;

            // When productoBase is present and its idProducto text parses to a positive long, it
            // is appended to produccion.productos so the base goes through the same loop. The
            // append changes the caller's list.
            if (produccion.productoBase != null && long.TryParse(produccion.productoBase.idProducto, out long idProductoBase) && idProductoBase > 0)
            {
                produccion.productos.Add(new ProductoProduccion() { producto = produccion.productoBase });
            }

            foreach (ProductoProduccion productoConsumo in produccion.productos)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idProducto", productoConsumo.producto.productoReferencia));
                // The branch comes from UsuarioLoginCache.sucursalActual, not from the produccion
                // object.
                parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
                DataTable dt = ExecuteReaderParameters(new ConsultaAjusteAlmacen().selectExistencia().ToString(), TipoConexion.GENERAL);
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    existenciaActual = double.Parse(row["existenciaActual"].ToString());
                    idLinea = int.Parse(row["idLinea"].ToString());
                    cantidadActual = existenciaActual;

                    // Example: a base item with cantidadVenta 1 and cantidad 4 takes an existence
                    // of 10 down to 6. A produced item with cantidadVenta 1 and cantidadProducida
                    // 3 takes 10 up to 13.
                    if (productoConsumo.producto.esBase)
                    {
                        existenciaPosterior = existenciaActual - productoConsumo.producto.cantidadVenta * productoConsumo.producto.cantidad;
                    }
                    else
                    {
                        existenciaPosterior = existenciaActual + productoConsumo.producto.cantidadVenta * productoConsumo.cantidadProducida;
                    }

                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaPosterior));
                    parameters.Add(new MySqlParameter("@idProducto", productoConsumo.producto.productoReferencia));
                    parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));

                    if (idLinea != 104)
                    {
                        ExecuteNonQuery(update.ToString(), TipoConexion.GENERAL, "");
                    }

                    ajustesAlmacen = new AjustesAlmacen();
                    // Here the product's idProducto is text, and long.Parse throws if it is not
                    // numeric.
                    ajustesAlmacen.idProducto = long.Parse(productoConsumo.producto.idProducto);
                    ajustesAlmacen.origen = OrigenAjuste.PRODUCCION_INTERNA;
                    ajustesAlmacen.tipo = productoConsumo.producto.esBase ? TipoAjuste.SALIDA : TipoAjuste.ENTRADA;
                    ajustesAlmacen.descripcion = "PRODUCCIÓN INTERNA: " + produccion.consecutivo.ToString();
                    ajustesAlmacen.catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 13 };
                    ajustesAlmacen.idSucursal = UsuarioLoginCache.sucursalActual.idSucursal;
                    ajustesAlmacen.fecha = DateTime.Now;
                    ajustesAlmacen.idUsuario = UsuarioLoginCache.idUsuario;
                    ajustesAlmacen.idOrigen = produccion.idProduccion;
                    ajustesAlmacen.numeroOrigen = produccion.consecutivo;
                    ajustesAlmacen.productoReferenciado = productoConsumo.producto.productoReferencia;
                    // The logged quantity follows the same esBase choice as the stock calculation,
                    // so the log matches the amount applied.
                    ajustesAlmacen.cantidad = productoConsumo.producto.esBase ? productoConsumo.producto.cantidad : productoConsumo.cantidadProducida;
                    ajustesAlmacen.cantidadAnterior = cantidadActual;
                    ajustesAlmacen.cantidadPosterior = existenciaPosterior;
                    ajustesAlmacen.cantidadVenta = productoConsumo.producto.cantidadVenta;
                    ajustesAlmacen.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajustesAlmacen, TipoConexion.GENERAL);

                    // Counted after each processed item whatever entityAdd returned.
                    result++;
                }
            }
            return result;
        }
    }
}
