/*
 * Records workshop stock adjustments. Each public save method walks the items of an order, an
 * internal-use document or a workshop entry, reads the item's current stock, writes a new stock
 * value, and then inserts one adjustment row through entityAdd. entityAdd numbers that row with
 * obtenerConsecutivo, which counts per day identifier, movement type and branch. The inherited
 * query helpers take their values from the shared parameters list rather than from arguments, so
 * each step clears or replaces that list before building its next query. The SQL texts are built
 * once in the constructor from the table names in Tablas.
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
    public class RepositorioAjustesTaller : RepositorioMaestro, IRepositorioAjustesTaller
    {
        StringBuilder insert;
        StringBuilder selectExistencia;
        StringBuilder update;
        StringBuilder updateExistenciaUniformes;
        StringBuilder selectCantidadSurtir;

        /// <summary>
        /// Builds the SQL texts once per repository instance; table names come from Tablas
        /// constants, and values always go in as @-parameters.
        /// </summary>
        public RepositorioAjustesTaller()
        {
            insert = new StringBuilder(string.Format("insert into " +
                                                  "{0} (idRefaccion,cantidad,descripcion,idSucursal,tipo,fecha,origen," +
                                                  "idUsuario,idCatalogoMovimiento,idOrigen,numeroOrigen,cantidadAnterior," +
                                                  "cantidadPosterior,cantidadVenta,identificador,consecutivo) " +
                                                  "values (@idRefaccion,@cantidad,@descripcion,@idSucursal,@tipo,@fecha,@origen," +
                                                  "@idUsuario,@idCatalogoMovimiento,@idOrigen,@numeroOrigen,@cantidadAnterior," +
                                                  "@cantidadPosterior,@cantidadVenta,@identificador,@consecutivo)", Tablas.AJUSTES_TALLER));
            selectExistencia = new StringBuilder(string.Format("select existencia as existenciaActual from {0} where " +
                                                              "idProducto=@idProducto and idSucursal=@idSucursal", Tablas.PRODUCTO_SUCURSAL));
            // Stock write used by every save method; it matches the row by idRefaccion.
            update = new StringBuilder(string.Format("update {0} set existencia=@existencia where idRefaccion=@idRefaccion;", Tablas.REFACCION));
            updateExistenciaUniformes = new StringBuilder(string.Format("update {0} set existencia=@existencia where idRefaccion=@idRefaccion ", Tablas.REFACCION));
            // Compares the stored order line with the caller's new supplied quantity: pending is
            // requested minus stored supplied, and the amount to supply is @cantidadSurtida minus
            // stored supplied. Example: requested 10, stored supplied 4, new supplied 7 gives
            // pending 6 and to supply 3.
            selectCantidadSurtir = new StringBuilder(string.Format("select (cantidadSolicitada - cantidadSurtida) as cantidadPendienteSurtir, " +
                                                                   "(@cantidadSurtida-cantidadSurtida) as cantidadParaSurtir from {0} where idProductoOrden=@idProductoOrden;", Tablas.PRODUCTO_ORDEN));
        }
        #region Metodos
        /// <summary>
        /// Agrega un ajuste a almacen
        /// </summary>
        /// <param name="ajustesTaller"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public long entityAdd(AjustesTaller ajustesTaller, TipoConexion tipoConexion)
        {
            // Stays 0 unless the insert reports a positive count, in which case the method returns
            // 1.
            long x = 0;

            // A fresh list replaces whatever the calling loop left in the shared field, so the
            // insert does not carry the stock parameters built just before it.
            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idRefaccion", ajustesTaller.idRefaccion));
            parameters.Add(new MySqlParameter("@cantidad", ajustesTaller.cantidad));
            parameters.Add(new MySqlParameter("@descripcion", ajustesTaller.descripcion));
            parameters.Add(new MySqlParameter("@idSucursal", ajustesTaller.idSucursal));
            parameters.Add(new MySqlParameter("@tipo", (int)ajustesTaller.tipo));
            parameters.Add(new MySqlParameter("@fecha", ajustesTaller.fecha));
            parameters.Add(new MySqlParameter("@origen", (int)ajustesTaller.origen));
            parameters.Add(new MySqlParameter("@idUsuario", ajustesTaller.idUsuario));
            parameters.Add(new MySqlParameter("@idCatalogoMovimiento", ajustesTaller.catalogoMovimientos.idCatalogoMovimiento));
            parameters.Add(new MySqlParameter("@idOrigen", ajustesTaller.idOrigen));
            parameters.Add(new MySqlParameter("@numeroOrigen", ajustesTaller.numeroOrigen));
            parameters.Add(new MySqlParameter("@cantidadAnterior", ajustesTaller.cantidadAnterior));
            parameters.Add(new MySqlParameter("@cantidadPosterior", ajustesTaller.cantidadPosterior));
            parameters.Add(new MySqlParameter("@cantidadVenta", ajustesTaller.cantidadVenta));
            parameters.Add(new MySqlParameter("@identificador", ajustesTaller.identificador));
            // The number must be fetched here, after the fifteen values are added and before
            // @consecutivo. obtenerConsecutivo swaps the list out and back, so the values already
            // added survive. The number is also written back into the caller's object.
            ajustesTaller.consecutivo = obtenerConsecutivo(ajustesTaller, tipoConexion);
            parameters.Add(new MySqlParameter("@consecutivo", ajustesTaller.consecutivo));
            // The insert runs through the shared parameters list that now holds all sixteen
            // values.
            int id = ExecuteNonQuery(insert.ToString(), tipoConexion);
            if (id > 0)
            {
                x = 1;
            }
            return x;
        }

        /// <summary>
        /// Returns the next sequence number for the group formed by identificador, movement catalog
        /// and branch. It is one more than the highest number stored for that group.
        /// </summary>
        private int obtenerConsecutivo(AjustesTaller ajustesTaller, TipoConexion tipoConexion)
        {
            // ifnull turns an empty group into 0, so the first row of a group gets 1. If rows
            // numbered 1, 2 and 3 exist, the result is 4.
            var consulta = "select ifnull(max(consecutivo),0) as consecutivo from " + Tablas.AJUSTES_TALLER
                + " where identificador=@identificadorConsecutivo and idCatalogoMovimiento=@idCatalogoMovimientoConsecutivo and idSucursal=@idSucursalConsecutivo;";
            // Keeps a reference to entityAdd's half-built list, because the query below needs its
            // own parameters in the same shared field.
            var parametrosPrevios = parameters;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@identificadorConsecutivo", ajustesTaller.identificador));
            parameters.Add(new MySqlParameter("@idCatalogoMovimientoConsecutivo", ajustesTaller.catalogoMovimientos.idCatalogoMovimiento));
            parameters.Add(new MySqlParameter("@idSucursalConsecutivo", ajustesTaller.idSucursal));
            DataTable dataTable = ExecuteReaderParameters(consulta, tipoConexion);
            // Restores the list before returning, so entityAdd continues filling the insert's
            // parameters.
            parameters = parametrosPrevios;
            // An aggregate query without grouping yields one row, so row 0 is present even when
            // the group is empty.
            int idPedido = int.Parse(dataTable.Rows[0]["consecutivo"].ToString()) + 1;
            return idPedido;
        }

        public IEnumerable<AjustesTaller> entityList()
        {
            return Enumerable.Empty<AjustesTaller>();
        }

        public int entityRemove(long idAjusteTaller, TipoConexion tipoConexion)
        {
            return 0;
        }

        public long entityUpdate(AjustesTaller ajustesTaller, TipoConexion tipoConexion)
        {
            return 0;
        }

        /// <summary>
        /// Guarda los movimientos resultado de la orden surtida
        /// </summary>
        /// <param name="orden"></param>
        /// <returns></returns>
        public int guardarMovimientosOrdenSurtida(Orden orden, TipoConexion tipoConexion)
        {
            // Adds stock for each newly supplied quantity on a workshop order and logs each change
            // as an ENTRADA adjustment. Always returns 0, whatever was saved.
            parameters = new List<MySqlParameter>();
            AjustesTaller ajusteTaller = null;
            double existencia = 0;
            double existenciaAnterior = 0;
            double existenciaActual = 0;
            double cantidadPendienteSurtir = 0;
            double cantidadParaSurtir = 0;


            foreach (var productoOrden in orden.productosSurtidosOrden)
            {
                // Lines with status T and lines with nothing supplied are passed over without any
                // query.
                if (productoOrden.estatusProducto == EstatusProductoOrden.T || productoOrden.cantidadSurtida == 0)
                    continue;
                // After entityAdd runs, the field points at entityAdd's list, so this Clear
                // empties whichever list is current before the next item is processed.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idRefaccion", productoOrden.idProducto));
                parameters.Add(new MySqlParameter("@idSucursal", orden.sucursal.idSucursal));
                // The existence text comes from ConsultaAjusteTaller, and its result is read
                // through the column alias existenciaActual.
                var db = ExecuteReaderParameters(new ConsultaAjusteTaller().selectExistencia().ToString(), tipoConexion);
                // When the existence query returns no row, the item gets no stock change and no
                // adjustment row.
                if (db != null && db.Rows.Count > 0)
                {
                    var row = db.Rows[0];
                    existencia = double.Parse(row["existenciaActual"].ToString());
                    // The value read before the change is kept for the adjustment's
                    // cantidadAnterior.
                    existenciaAnterior = existencia;
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@cantidadSurtida", productoOrden.cantidadSurtida));
                    parameters.Add(new MySqlParameter("@idProductoOrden", productoOrden.idProductoOrden));
                    // Computes, from the stored order line, how much of the caller's supplied
                    // quantity is new since the last save.
                    db = ExecuteReaderParameters(selectCantidadSurtir.ToString(), tipoConexion);
                    if (db.Rows.Count == 0)
                        continue;
                    row = db.Rows[0];
                    cantidadPendienteSurtir = double.Parse(row["cantidadPendienteSurtir"].ToString());
                    cantidadParaSurtir = double.Parse(row["cantidadParaSurtir"].ToString());
                    // Skips the line when the new amount exceeds what is still pending or is zero.
                    // With pending 6: to supply 3 passes, 7 is skipped, and 0 is skipped. A
                    // negative amount, caused by a supplied value below the stored one, passes
                    // both tests.
                    if (cantidadParaSurtir > cantidadPendienteSurtir || cantidadParaSurtir == 0)
                        continue;
                    // Stock rises by units per sale times the new amount. Example: stock 5,
                    // cantidadVenta 2 and 3 to supply give 11.
                    existenciaActual = existencia + (productoOrden.cantidadVenta * cantidadParaSurtir);
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaActual));
                    parameters.Add(new MySqlParameter("@idRefaccion", productoOrden.idProducto));
                    parameters.Add(new MySqlParameter("@idSucursal", productoOrden.idSucursal));
                    // The stock is written before the adjustment row is inserted.
                    ExecuteNonQuery(update.ToString(), tipoConexion);
                    ajusteTaller = new AjustesTaller();
                    ajusteTaller.idRefaccion = productoOrden.idProducto;
                    ajusteTaller.idSucursal = productoOrden.idSucursal;
                    // The order's consecutive number is written into the description text, and is
                    // also stored separately as numeroOrigen.
                    ajusteTaller.descripcion = "ORDEN TALLER " + orden.consecutivo.ToString();
                    ajusteTaller.catalogoMovimientos = new CatalogoMovimientos() { idCatalogoMovimiento = (int)MovimientosAlmacen.VTA_TAL };
                    ajusteTaller.tipo = TipoAjuste.ENTRADA;
                    ajusteTaller.origen = OrigenAjuste.ORDEN_TALLER;
                    ajusteTaller.fecha = DateTime.Now;
                    ajusteTaller.idUsuario = UsuarioLoginCache.idUsuario;
                    ajusteTaller.idOrigen = orden.idOrden;
                    ajusteTaller.numeroOrigen = orden.consecutivo;
                    ajusteTaller.cantidad = cantidadParaSurtir;
                    ajusteTaller.cantidadAnterior = existenciaAnterior;
                    ajusteTaller.cantidadPosterior = existenciaActual;
                    ajusteTaller.cantidadVenta = productoOrden.cantidadVenta;
                    // The current date formatted yyMMdd gives a six-digit number. It keys the
                    // consecutive counter, so numbering starts again each day for each movement
                    // type and branch.
                    ajusteTaller.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    // The result of the insert is not checked.
                    entityAdd(ajusteTaller, tipoConexion);
                }
            }
            return 0;
        }

        /// <summary>
        /// Guarda los movimientos resultado una devolución a taller de un producto 
        /// </summary>
        /// <param name="orden"></param>
        /// <returns></returns>
        public int guardarMovimientosOrdenQuitarSurtidoTaller(Orden orden, TipoConexion tipoConexion)
        {
            // Reverses supplied stock on a workshop order. Each change is logged as a SALIDA with
            // the DEV_TAL movement type. Always returns 0.
            parameters = new List<MySqlParameter>();
            AjustesTaller ajusteTaller = null;
            double existencia = 0;
            double existenciaAnterior = 0;
            double existenciaActual = 0;
            double cantidadPendienteSurtir = 0;
            double cantidadParaSurtir = 0;

            // Walks productosOrden with no status or zero-quantity filter, unlike the supply
            // method, which walks productosSurtidosOrden.
            foreach (var productoOrden in orden.productosOrden)
            {
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idRefaccion", productoOrden.idProducto));
                parameters.Add(new MySqlParameter("@idSucursal", orden.sucursal.idSucursal));
                var db = ExecuteReaderParameters(new ConsultaAjusteTaller().selectExistencia().ToString(), tipoConexion);
                if (db != null && db.Rows.Count > 0)
                {
                    var row = db.Rows[0];
                    existencia = double.Parse(row["existenciaActual"].ToString());
                    existenciaAnterior = existencia;
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@cantidadSurtida", productoOrden.cantidadSurtida));
                    parameters.Add(new MySqlParameter("@idProductoOrden", productoOrden.idProductoOrden));
                    // Uses the same pending and to-supply calculation as the supply method, based
                    // on the caller's cantidadSurtida against the stored value.
                    db = ExecuteReaderParameters(selectCantidadSurtir.ToString(), tipoConexion);
                    if (db.Rows.Count == 0)
                        continue;
                    row = db.Rows[0];
                    cantidadPendienteSurtir = double.Parse(row["cantidadPendienteSurtir"].ToString());
                    cantidadParaSurtir = double.Parse(row["cantidadParaSurtir"].ToString());
                    // Uses the same gate as the supply method: an amount above pending, or zero,
                    // leaves the item untouched.
                    if (cantidadParaSurtir > cantidadPendienteSurtir || cantidadParaSurtir == 0)
                        continue;
                    // Stock falls by units per sale times the amount. Example: stock 11,
                    // cantidadVenta 2 and amount 3 give 5.
                    existenciaActual = existencia - (productoOrden.cantidadVenta * cantidadParaSurtir);
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@existencia", existenciaActual));
                    parameters.Add(new MySqlParameter("@idRefaccion", productoOrden.idProducto));
                    parameters.Add(new MySqlParameter("@idSucursal", productoOrden.idSucursal));
                    ExecuteNonQuery(update.ToString(), tipoConexion);
                    ajusteTaller = new AjustesTaller();
                    ajusteTaller.idRefaccion = productoOrden.idProducto;
                    ajusteTaller.idSucursal = productoOrden.idSucursal;
                    ajusteTaller.descripcion = "SURTIDO REGRESADO - ORDEN TALLER " + orden.consecutivo.ToString();
                    // The DEV_TAL movement type and the SALIDA kind mark this row as the reverse
                    // of the VTA_TAL entry.
                    ajusteTaller.catalogoMovimientos = new CatalogoMovimientos() { idCatalogoMovimiento = (int)MovimientosAlmacen.DEV_TAL };
                    ajusteTaller.tipo = TipoAjuste.SALIDA;
                    ajusteTaller.origen = OrigenAjuste.ORDEN_TALLER;
                    ajusteTaller.fecha = DateTime.Now;
                    ajusteTaller.idUsuario = UsuarioLoginCache.idUsuario;
                    ajusteTaller.idOrigen = orden.idOrden;
                    ajusteTaller.numeroOrigen = orden.consecutivo;
                    ajusteTaller.cantidad = cantidadParaSurtir;
                    ajusteTaller.cantidadAnterior = existenciaAnterior;
                    ajusteTaller.cantidadPosterior = existenciaActual;
                    ajusteTaller.cantidadVenta = productoOrden.cantidadVenta;
                    ajusteTaller.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                    entityAdd(ajusteTaller, tipoConexion);
                }
            }
            return 0;
        }

        /// <summary>
        /// Guarda los movimientos al entrar a refacciones en taller
        /// </summary>
        /// <param name="tallerEnTaller"></param>
        /// <param name="ordenTaller"></param>
        /// <returns></returns>
        public int guardarMovimientosEnTaller(OrdenTallerEnTaller tallerEnTaller, OrdenTaller ordenTaller, TipoConexion tipoConexion)
        {
            // A null or empty parts list performs no query and returns 0.
            if (tallerEnTaller.refacciones != null && tallerEnTaller.refacciones.Count() > 0)
            {
                parameters = new List<MySqlParameter>();
                AjustesTaller ajusteTaller = null;
                double existencia = 0;
                double existenciaAnterior = 0;
                double existenciaActual = 0;
                // The branch comes from the logged-in session. It is used for the stock lookup and
                // for the logged row, not taken from the order.
                long idSucursal = UsuarioLoginCache.sucursalActual.idSucursal; ;
                foreach (var refaccionEnTaller in tallerEnTaller.refacciones)
                {
                    // Parts flagged considerar 0 get neither a stock change nor an adjustment row.
                    if (refaccionEnTaller.considerar == 0)// No se considera
                        continue;
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@idRefaccion", refaccionEnTaller.idRefaccion));
                    parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
                    var db = ExecuteReaderParameters(new ConsultaAjusteTaller().selectExistencia().ToString(), tipoConexion);
                    if (db != null && db.Rows.Count > 0)
                    {
                        var row = db.Rows[0];
                        existencia = double.Parse(row["existenciaActual"].ToString());
                        existenciaAnterior = existencia;

                        // Subtracts the part quantity directly. Example: stock 8 and quantity 3
                        // give 5. Nothing stops the result from going below zero.
                        existenciaActual = existencia - refaccionEnTaller.cantidad;

                        parameters.Clear();
                        parameters.Add(new MySqlParameter("@existencia", existenciaActual));
                        parameters.Add(new MySqlParameter("@idRefaccion", refaccionEnTaller.idRefaccion));
                        parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
                        // The stock write comes first; the adjustment row below records the before
                        // and after values of that write.
                        ExecuteNonQuery(update.ToString(), tipoConexion);
                        ajusteTaller = new AjustesTaller();
                        ajusteTaller.idRefaccion = refaccionEnTaller.idRefaccion;
                        ajusteTaller.idSucursal = idSucursal;
                        ajusteTaller.descripcion = $"ORDEN TALLER: {ordenTaller.consecutivo}";
                        ajusteTaller.catalogoMovimientos = new CatalogoMovimientos() { idCatalogoMovimiento = (int)MovimientosAlmacen.ENT_TAL };
                        ajusteTaller.tipo = TipoAjuste.SALIDA;
                        ajusteTaller.origen = OrigenAjuste.TALLER;
                        ajusteTaller.fecha = DateTime.Now;
                        ajusteTaller.idUsuario = UsuarioLoginCache.idUsuario;
                        // The workshop order supplies the origin id and number. Unlike the order
                        // methods, the origin here is TALLER.
                        ajusteTaller.idOrigen = ordenTaller.idOrdenTaller;
                        ajusteTaller.numeroOrigen = ordenTaller.consecutivo;
                        ajusteTaller.cantidad = refaccionEnTaller.cantidad;
                        ajusteTaller.cantidadAnterior = existenciaAnterior;
                        ajusteTaller.cantidadPosterior = existenciaActual;
                        // The quantity is already in stock units, so the units-per-sale factor is
                        // fixed at 1.
                        ajusteTaller.cantidadVenta = 1;
                        ajusteTaller.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                        entityAdd(ajusteTaller, tipoConexion);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Guarda los movimientos de uso interno en taller
        /// </summary>
        /// <param name="usoInterno"></param>
        /// <returns></returns>
        public int guardarMovimientosEnTaller(UsoInterno usoInterno, TipoConexion tipoConexion)
        {
            // Logs internal workshop use. A DEVOLUCION status adds the quantities back, and any
            // other status removes them. Null or empty product lists do nothing. Always returns 0.
            if (usoInterno.productosUsoInterno != null && usoInterno.productosUsoInterno.Count() > 0)
            {
                parameters = new List<MySqlParameter>();
                AjustesTaller ajusteTaller = null;
                double existencia = 0;
                double existenciaAnterior = 0;
                double existenciaActual = 0;
                // Branch taken from the logged-in session, as in the workshop-entry overload.
                long idSucursal = UsuarioLoginCache.sucursalActual.idSucursal; ;
                foreach (var productoUsoInterno in usoInterno.productosUsoInterno)
                {
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@idRefaccion", productoUsoInterno.idProducto));
                    parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
                    var db = ExecuteReaderParameters(new ConsultaAjusteTaller().selectExistencia().ToString(), tipoConexion);
                    if (db != null && db.Rows.Count > 0)
                    {
                        var row = db.Rows[0];
                        existencia = double.Parse(row["existenciaActual"].ToString());
                        existenciaAnterior = existencia;
                        // The document status decides the direction for every product. Example:
                        // stock 8 and quantity 3 give 11 on a return and 5 otherwise.
                        if (usoInterno.estatus == EstatusUsoInterno.DEVOLUCION)
                        {
                            existenciaActual = existencia + productoUsoInterno.cantidad;
                        }
                        else
                        {
                            existenciaActual = existencia - productoUsoInterno.cantidad;
                        }
                        parameters.Clear();
                        parameters.Add(new MySqlParameter("@existencia", existenciaActual));
                        parameters.Add(new MySqlParameter("@idRefaccion", productoUsoInterno.idProducto));
                        parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
                        ExecuteNonQuery(update.ToString(), tipoConexion);
                        ajusteTaller = new AjustesTaller();
                        ajusteTaller.idRefaccion = productoUsoInterno.idProducto;
                        ajusteTaller.idSucursal = idSucursal;
                        ajusteTaller.descripcion = $"Uso interno Taller: {usoInterno.consecutivo}";
                        // The same ENT_TAL movement type is used in both directions, so returns
                        // and uses share one daily consecutive sequence per branch.
                        ajusteTaller.catalogoMovimientos = new CatalogoMovimientos() { idCatalogoMovimiento = (int)MovimientosAlmacen.ENT_TAL };
                        // The adjustment kind follows the same status test as the stock change, so
                        // ENTRADA pairs with an increase and SALIDA with a decrease.
                        ajusteTaller.tipo = usoInterno.estatus == EstatusUsoInterno.DEVOLUCION ? TipoAjuste.ENTRADA : TipoAjuste.SALIDA;
                        ajusteTaller.origen = OrigenAjuste.TALLER;
                        ajusteTaller.fecha = DateTime.Now;
                        ajusteTaller.idUsuario = UsuarioLoginCache.idUsuario;
                        ajusteTaller.idOrigen = usoInterno.idUsoInterno;
                        ajusteTaller.numeroOrigen = usoInterno.consecutivo;
                        ajusteTaller.cantidad = productoUsoInterno.cantidad;
                        ajusteTaller.cantidadAnterior = existenciaAnterior;
                        ajusteTaller.cantidadPosterior = existenciaActual;
                        // Internal-use quantities are in stock units, so the units-per-sale factor
                        // stays at 1.
                        ajusteTaller.cantidadVenta = 1;
                        ajusteTaller.identificador = int.Parse(DateTime.Now.ToString("yyMMdd"));
                        entityAdd(ajusteTaller, tipoConexion);
                    }
                }
            }
            return 0;
        }

        #endregion

    }

}
