/*
 * Stores and reads Remision records in MySQL, together with their product lines, a per-trip flow,
 * the products shipped on each trip and comments. Most methods follow one pattern: they replace
 * the inherited parameters list, build SQL from the constructor's templates, Tablas names or
 * ConsultaRemision builders, then call the inherited ExecuteNonQuery or ExecuteReaderParameters,
 * which take no parameter argument. That list must therefore be filled right before each call, and
 * any nested call overwrites it. guardar creates or rewrites a record and its first flow row, and
 * buscar rebuilds it with lines, one trip's flow and a trip summary. TipoConexion selects the
 * Local or Externa connection, and several methods also switch tables (ENVIO versus FLUJO_REMISION
 * or FLUJO_TRASPASO) on it.
 */
using Common.Cache;
using Common.Catalogs;
using Common.Controles;
using Common.Entities;
using Common.Facturacion40;
using Common.Listados;
using Common.Objetos;
using Common.Querys;
using Common.Utils;
using Common.ValueObjects;
using MySql.Data.MySqlClient;
using DataAccess.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Inherits the parameters list and the Execute helpers from RepositorioMaestro; besides that
    /// list, the instance keeps SQL text in fields, and some of those fields are rebuilt by the
    /// methods that use them, so an instance carries state from one call to the next.
    /// </summary>
    public class RepositorioRemision : RepositorioMaestro, IRepositorioRemision
    {
       
        /// <summary>
        /// SQL templates built once in the constructor and reused on every call;
        /// insertProductoRemision is the exception, rebuilt at the start of guardar and
        /// cambiarDatos because VALUES rows are appended to it during the call.
        /// </summary>
        private StringBuilder insertRemision;
        private StringBuilder insertProductoRemision;
        private StringBuilder selectSecuenciaIdentificador;
        private StringBuilder selectSecuenciaCotizacion;
        private StringBuilder updateNumeroImpresion;
        private StringBuilder updateCancelarRemision;
        private StringBuilder updatePagarRemision;
        private StringBuilder actualizarCotizacion;
        private StringBuilder eliminarProductosRemision;
        private StringBuilder insertFlujoRemision;
        private StringBuilder selectFlujosRemision;
        private StringBuilder regresarFlujoRemision;
        private StringBuilder selectFlujoRemision;
        private StringBuilder selectValidarFlujo;

        /// <summary>
        /// Rebuilt by both guardarProductosEnvioRemision overloads before rows are appended;
        /// selectProductosViajeRemision is fixed and is read by productosEnvioTotales.
        /// </summary>
        private StringBuilder insertProductosViajeRemision;
        private StringBuilder selectProductosViajeRemision;

        /// <summary>
        /// Rebuilt per call and shared by pagarNoPagarViaje and asignarElemento, so it holds only
        /// the statement of whichever of them ran last.
        /// </summary>
        private StringBuilder actualizarPagadoNoPagado;

        /// <summary>
        /// Rebuilt on each call of validarAsignacion before its SELECT is appended.
        /// </summary>
        private StringBuilder selectUsuarioAsignado;

        /// <summary>
        /// Table names are formatted in once here; templates that pass the literal "{0}" as a
        /// format argument keep a {0} placeholder in their text, so a second string.Format at call
        /// time can insert a table name or extra SQL.
        /// </summary>
        public RepositorioRemision()
        {
            // Each column pairs with the @-parameter in the same position of the VALUES list, and
            // guardar adds one MySqlParameter per name; adding a column here means adding its
            // parameter there too.
            insertRemision = new StringBuilder(string.Format("insert into {0} (idRemision," +
                "numeroCotizacion,consecutivo,tipo,idCliente,idDomicilio,fechaEntrega,idSucursal,recibe,estatus,descuento, monto,iva,parametro,envio," +
                "envioDomingo,total,impreso,atiende,entrega,fechaPago,motivoCancelacion,llaveComprobante,esFrente,fleteDomingo,pagado,envioExpress," +
                "envioCredito,mejoravit,montosCeros,numeroImpresion,usuarioCreacion,fechaCreacion,usuarioCancelacion,fechaCancelacion,comentarios,usuarioPago,sucursalPago,esTransferencia,equipoDeSeguridad,canal)" +
                "values " +
                "(@idRemision,@numeroCotizacion,@consecutivo,@tipo,@idCliente,@idDomicilio,@fechaEntrega,@idSucursal,@recibe,@estatus,@descuento,@monto,@iva,@parametro,@envio," +
                "@envioDomingo,@total,@impreso,@atiende,@entrega,@fechaPago,@motivoCancelacion,@llaVeComprobante,@esFrente,@fleteDomingo,@pagado,@envioExpress," +
                "@envioCredito,@mejoravit,@montosCeros,@numeroImpresion,@usuarioCreacion,@fechaCreacion,@usuarioCancelacion,@fechaCancelacion,@comentarios,@usuarioPago,@sucursalPago,@esTransferencia,@equipoDeSeguridad,@canal)", Tablas.REMISION));

            // Returns one row with two values: the next number of sequence '1' for the branch from
            // the database function obtenerSecuencia, and an idRemision text made of
            // @CODIGO_MODELO followed by the first 16 characters of the current time formatted as
            // year, month, day, hour, minute, second and microseconds. That is 14 date-time digits
            // plus the first two fraction digits, so ids built from the same model code differ
            // only down to hundredths of a second.
            selectSecuenciaIdentificador = new StringBuilder(string.Format("select obtenerSecuencia('1',@idSucursal) as consecutivo, " +
                "CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idRemision"));
            // Same shape as the query above but draws sequence '17' and names the number
            // numeroCotizacion; guardar picks one of the two by remision.accion.
            selectSecuenciaCotizacion = new StringBuilder(string.Format("select obtenerSecuencia('17',@idSucursal) as numeroCotizacion, " +
                "CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idRemision"));

            // Counts every print and sets impreso even when it was already set, so numeroImpresion
            // grows by one per call of actualizarNumeroImpresion on top of the value written at
            // insert.
            updateNumeroImpresion = new StringBuilder(string.Format("update {0} set numeroImpresion=numeroImpresion+1, impreso=1 where idRemision=@idRemision", Tablas.REMISION));
            // Besides the cancellation data it stores tipoCancelacion, a column insertRemision
            // does not write.
            updateCancelarRemision = new StringBuilder(string.Format("update {0} set motivoCancelacion=@motivoCancelacion, usuarioCancelacion=@usuarioCancelacion, fechaCancelacion=@fechaCancelacion," +
                "estatus=@estatus, tipoCancelacion=@tipoCancelacion where idRemision=@idRemision", Tablas.REMISION));
            // The second format argument is the literal "{0}", leaving a placeholder after the
            // semicolon; pagar fills it with an extra UPDATE of the flow table or with an empty
            // string, so this text must pass through string.Format once more before it runs.
            updatePagarRemision = new StringBuilder(
                string.Format("update {0} set estatus=@estatus, fechaPago=@fechaPago, pagado=@pagado, usuarioPago=@usuarioPago, sucursalPago=@sucursalPago where idRemision=@idRemision;{1}", Tablas.REMISION, "{0}"));
            // Rewrites the header of an existing row by idRemision; unlike insertRemision it
            // leaves numeroCotizacion, consecutivo, idCliente, idSucursal, estatus, pagado,
            // numeroImpresion, usuarioPago, sucursalPago and the cancellation columns as they are.
            actualizarCotizacion = new StringBuilder(string.Format("update {0} set tipo=@tipo,fechaEntrega=@fechaEntrega,recibe=@recibe,descuento=@descuento,monto=@monto,iva=@iva,parametro=@parametro,envio=@envio," +
                "envioDomingo=@envioDomingo,total=@total,impreso=@impreso,atiende=@atiende,entrega=@entrega,fechaPago=@fechaPago,fleteDomingo=@fleteDomingo,envioExpress=@envioExpress,envioCredito=@envioCredito,mejoravit=@mejoravit,usuarioCreacion=@usuarioCreacion,fechaCreacion=@fechaCreacion,comentarios=@comentarios,idDomicilio=@idDomicilio,esTransferencia=@esTransferencia,equipoDeSeguridad=@equipoDeSeguridad,canal=@canal where idRemision=@idRemision", Tablas.REMISION));
            // Clears every product line of one idRemision; guardar runs it after
            // actualizarCotizacion so the lines can be inserted again from the remision object.
            eliminarProductosRemision = new StringBuilder(string.Format("delete from {0} where idRemision=@idRemision", Tablas.PRODUCTO_REMISION));

            // chofer, checador, idCamion and idSucursalFrente are written as the literal -1 rather
            // than from parameters, so a new flow row starts without any of them; numeroViaje is
            // not listed, so it takes whatever the table gives an omitted column.
            insertFlujoRemision = new StringBuilder(string.Format("insert into {0} (idRemision,estatus,fechaGuardado,fechaImpreso,fechaProceso,fechaCargando," +
                "fechaRuta,fechaEntregado,fechaCancelado,chofer,checador,idCamion,usuarioCancelado,motivoCancelacion,fechaClienteLleva,fechaFrente,idSucursalFrente) " +
                "values " +
                "(@idRemision,@estatus,@fechaGuardado,@fechaImpreso,@fechaProceso,@fechaCargando,@fechaRuta,@fechaEntregado,@fechaCancelado,-1,-1,-1,@usuarioCancelado,@motivoCancelacion,@fechaClienteLleva,@fechaFrente,-1)", Tablas.FLUJO_REMISION));

            // Reads one trip of the flow; the table name stays a {0} placeholder because
            // obtenerFlujoRemision fills it with FLUJO_REMISION or FLUJO_REMISION_LECTURA. It also
            // selects areaAsignada, which selectFlujosRemision below does not.
            selectFlujoRemision = new StringBuilder(string.Format("select idRemision,estatus,fechaGuardado,fechaImpreso,usuarioImpresion,fechaProceso,usuarioProceso,fechaCargando,usuarioCargando,fechaRuta," +
                "usuarioRuta,observacionSalida,chofer,idCamion,checador,fechaEntregado,usuarioEntregado,observacionEntrega,fechaCancelado,usuarioCancelado,motivoCancelacion,usuarioClienteLleva," +
                "fechaClienteLleva,usuarioFrente,fechaFrente,idSucursalFrente,numeroViaje,fechaNoEntregado,usuarioNoEntregado,observacionNoEntregado,viajeCompleto,esFaltante,pagado,kmInicial, kmFinal, llegadaCliente, salidaCliente, areaAsignada from {0} where idRemision=@idRemision and numeroViaje=@numeroViaje", "{0}"));

            // Reads every trip row of one idRemision from FLUJO_REMISION only, with no ORDER BY,
            // so rows come back in whatever order the database returns them.
            selectFlujosRemision = new StringBuilder(string.Format("select idRemision,estatus,fechaGuardado,fechaImpreso,usuarioImpresion,fechaProceso,usuarioProceso,fechaCargando,usuarioCargando,fechaRuta," +
                "usuarioRuta,observacionSalida,chofer,idCamion,checador,fechaEntregado,usuarioEntregado,observacionEntrega,fechaCancelado,usuarioCancelado,motivoCancelacion,usuarioClienteLleva," +
                "fechaClienteLleva,usuarioFrente,fechaFrente,idSucursalFrente,numeroViaje,fechaNoEntregado,usuarioNoEntregado,observacionNoEntregado,viajeCompleto,esFaltante,pagado,kmInicial, kmFinal, llegadaCliente, salidaCliente from {0} where idRemision=@idRemision", Tablas.FLUJO_REMISION));

            // The {0} slot sits between the estatus assignment and WHERE; regresarFlujoRemisiones
            // fills it with a clause list starting with a comma, or with nothing, so the SET list
            // stays valid either way.
            regresarFlujoRemision = new StringBuilder(string.Format("update {0} set estatus=@estatus {1} where idRemision=@idRemision and numeroViaje=@numeroViaje", Tablas.FLUJO_REMISION, "{0}"));
            // Used only as an existence test: a row for trip 1 means the flow already exists, and
            // guardar and registrarFlujo then skip insertFlujoRemision.
            selectValidarFlujo = new StringBuilder(string.Format("select idRemision from {0} where idRemision=@idRemision and numeroViaje=1", Tablas.FLUJO_REMISION));


            // Joins each shipped line with its product to get descripcion, codigoInterno, peso,
            // productoReferencia and cantidadVenta. The text "and numeroViaje=@numeroViaje" must
            // stay exactly as written, because productosEnvioTotales removes it with
            // string.Replace to read all trips at once.
            selectProductosViajeRemision = new StringBuilder(string.Format("select A.idProductoViaje,A.idRemisionTraspaso,A.idProducto,A.cantidad,A.cantidadEnviar,A.precio,A.importe,A.iva,A.subtotal,A.descuento,A.total,A.atipica,A.consecutivoPromocion,A.idIncidenciaCliente,A.precioCompra,A.numeroViaje,A.idProductoRemision,B.descripcion,B.codigoInterno,B.peso,B.productoReferencia,B.cantidadVenta from {0} A inner join {1} B on (A.idProducto=B.idProducto) where A.idRemisionTraspaso=@idRemision and numeroViaje=@numeroViaje", Tablas.PRODUCTO_VIAJE_REMISION, Tablas.PRODUCTO));
        }

        

        /// <summary>
        /// Creates or rewrites one Remision and returns the keys it ended with; a DTO whose
        /// idRemision, consecutivo and numeroCotizacion are all 0 means no header was written. A
        /// new Local record (idRemision 0) first draws its id plus either a consecutivo (accion
        /// Guardar) or a numeroCotizacion (any other accion), writing them back into the remision
        /// object. Then the header is inserted, or for accion ModificarViejas on an existing id it
        /// is updated and its lines deleted; lines are inserted only on Local, and finally a trip-1
        /// flow row is added when consecutivo is positive and none exists yet.
        /// </summary>
        public RemisionDTO guardar(Remision remision, TipoConexion tipoConexion)
        {
            // Cleared when a new id is drawn below, which forces the insert path even if accion is
            // ModificarViejas, since a record numbered in this call has no row to update.
            bool esValido = true;
            RemisionDTO remisionDTO = new RemisionDTO() { idRemision = 0, consecutivo = 0, numeroCotizacion = 0 };
            // Rebuilt on each call because the VALUES rows of this save are appended to it further
            // down.
            insertProductoRemision = new StringBuilder(
                    string.Format("insert into {0} (idRemision,idProducto,cantidad,precio,importe,iva,subtotal,descuento,total,atipica, consecutivoPromocion,idIncidenciaCliente,precioCompra,idProductoPromocion,descripcion) values ",
                    Tablas.PRODUCTO_REMISION));
            parameters = new List<MySqlParameter>();
            // On Externa, or when the record already has an id, the caller's idRemision,
            // consecutivo and numeroCotizacion are used unchanged.
            if (remision.idRemision == 0 && tipoConexion == TipoConexion.Local)
            {
                esValido = false;
                // The sequence is drawn for the logged-in branch from UsuarioLoginCache, not for
                // remision.sucursal, which is what the header itself stores.
                parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO",remision.CODIGO_MODELO));
                DataTable dataTableSecuencia = new DataTable();
                if (remision.accion == AccionesRemision.Guardar)
                {
                    dataTableSecuencia = ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), TipoConexion.Local);
                }
                else
                {
                    dataTableSecuencia = ExecuteReaderParameters(selectSecuenciaCotizacion.ToString(), TipoConexion.Local);
                }
                // If the sequence query gives no row, nothing has been written yet and the zeroed
                // DTO is returned.
                if (dataTableSecuencia == null || dataTableSecuencia.Rows.Count == 0)
                {
                    return remisionDTO;
                }
                DataRow row = dataTableSecuencia.Rows[0];
                // The generated text goes through Utils.ajustarId before long.Parse; a result that
                // is not a number within the range of long makes long.Parse throw.
                remision.idRemision = long.Parse(Utils.ajustarId(row["idRemision"].ToString()));
                // Only one of the two numbers is taken from the row; the other keeps whatever
                // value the caller put in remision.
                if (remision.accion == AccionesRemision.Guardar)
                {
                    remision.consecutivo = int.Parse(row["consecutivo"].ToString());
                }
                else
                {
                    remision.numeroCotizacion = int.Parse(row["numeroCotizacion"].ToString());
                }
            }
            // The sequence parameters are dropped so the header statement sees only its own names.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idRemision", remision.idRemision));
            parameters.Add(new MySqlParameter("@numeroCotizacion", remision.numeroCotizacion));
            parameters.Add(new MySqlParameter("@consecutivo", remision.consecutivo));
            parameters.Add(new MySqlParameter("@tipo", remision.tipo.idTipo));
            parameters.Add(new MySqlParameter("@idCliente", remision.cliente.idCliente));
            parameters.Add(new MySqlParameter("@idDomicilio", remision.domicilio.idDomicilio));
            parameters.Add(new MySqlParameter("@fechaEntrega", remision.fechaEntrega));
            parameters.Add(new MySqlParameter("@idSucursal", remision.sucursal.idSucursal));
            // recibe, atiende, comentarios and usuarioPago are stored upper-cased; ToUpper on a
            // null string throws NullReferenceException, so these properties must not be null when
            // guardar is called.
            parameters.Add(new MySqlParameter("@recibe", remision.recibe.ToUpper()));
            parameters.Add(new MySqlParameter("@estatus", remision.estatus));
            parameters.Add(new MySqlParameter("@descuento", remision.descuento));
            parameters.Add(new MySqlParameter("@monto", remision.monto));
            parameters.Add(new MySqlParameter("@iva", remision.iva));
            parameters.Add(new MySqlParameter("@parametro", remision.parametro));
            parameters.Add(new MySqlParameter("@envio", remision.envio));
            parameters.Add(new MySqlParameter("@envioDomingo", remision.envioDomingo));
            parameters.Add(new MySqlParameter("@total", remision.total));
            parameters.Add(new MySqlParameter("@impreso", remision.impreso));
            parameters.Add(new MySqlParameter("@atiende", remision.atiende.ToUpper()));
            parameters.Add(new MySqlParameter("@entrega", remision.entrega));
            parameters.Add(new MySqlParameter("@fechaPago", remision.fechaPago));
            parameters.Add(new MySqlParameter("@motivoCancelacion", remision.motivoCancelacion));
            parameters.Add(new MySqlParameter("@llaveComprobante", remision.llaveComprobante));
            parameters.Add(new MySqlParameter("@esFrente", remision.esFrente));
            parameters.Add(new MySqlParameter("@fleteDomingo", remision.fleteDomingo));
            parameters.Add(new MySqlParameter("@pagado", remision.pagado));
            parameters.Add(new MySqlParameter("@envioExpress", remision.envioExpress));
            parameters.Add(new MySqlParameter("@envioCredito", remision.envioCredito));
            parameters.Add(new MySqlParameter("@mejoravit", remision.mejoravit));
            parameters.Add(new MySqlParameter("@montosCeros", remision.montosCeros));
            parameters.Add(new MySqlParameter("@numeroImpresion", remision.numeroImpresion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", remision.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", remision.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", remision.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", remision.fechaCancelacion));
            parameters.Add(new MySqlParameter("@comentarios", remision.comentarios.ToUpper()));
            parameters.Add(new MySqlParameter("@usuarioPago", remision.usuarioPago.ToUpper()));
            // sucursalPago is read only when pagado is true; otherwise the parameter gets a null
            // value, so an unpaid record needs no sucursalPago object.
            if (remision.pagado)
            {
                parameters.Add(new MySqlParameter("@sucursalPago", remision.sucursalPago.idSucursal));
            }
            else
            {
                parameters.Add(new MySqlParameter("@sucursalPago", null));
            }
            parameters.Add(new MySqlParameter("@esTransferencia", remision.esTransferencia));
            parameters.Add(new MySqlParameter("@equipoDeSeguridad", remision.equipoDeSeguridad));
            // The canal enum is stored as its integer value.
            parameters.Add(new MySqlParameter("@canal", (int)remision.canal));
            int resultado = -1;
            // The update path needs accion ModificarViejas, a positive id and esValido still true,
            // meaning the id was not drawn in this call; every other case inserts a new header
            // row.
            if (remision.accion == AccionesRemision.ModificarViejas && remision.idRemision>0 && esValido)
            {

                resultado = ExecuteNonQuery(actualizarCotizacion.ToString(), tipoConexion);
                if (resultado > 0) {
                    // resultado now holds the delete count, so the lines below are inserted again
                    // only if at least one old line was removed.
                    resultado=ExecuteNonQuery(eliminarProductosRemision.ToString(), tipoConexion);
                }
            }
            else
            {
                resultado = ExecuteNonQuery(insertRemision.ToString(), tipoConexion);
            }
            // resultado > 0 means the header step took effect; on 0 no lines are written and the
            // DTO stays zeroed, although the flow step below still runs when consecutivo is
            // positive.
            if(resultado>0){
                // Product lines are written only on the Local connection; a save on Externa stores
                // the header row alone.
                if(tipoConexion==TipoConexion.Local){
                    List<string> valuesProducto = new List<string>();
                    int indiceDescripcion = 0;
                    foreach (ProductoRemision producto in remision.productosRemision)
                    {
                        // Descriptions go in as numbered parameters (@descripcionProducto0,
                        // @descripcionProducto1, ...) appended to the header's parameter list,
                        // while numeric fields are formatted straight into the SQL text with
                        // InvariantCulture so decimals always use a point: a precio of 12.5 is
                        // written as 12.5, never as 12,5.
                        string parametroDescripcion = "@descripcionProducto" + indiceDescripcion++;
                        parameters.Add(new MySqlParameter(parametroDescripcion, producto.descripcionAlternativa.ToUpper()));
                        // The 15 slots follow the column order of insertProductoRemision; the last
                        // slot receives the parameter name, not the description text.
                        valuesProducto.Add(string.Format(CultureInfo.InvariantCulture, "({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14})",
                            remision.idRemision,producto.idProducto,producto.cantidad,producto.precio,producto.importe,producto.iva,producto.subtotal,producto.descuento,producto.total,producto.atipica,producto.consecutivoPromocion,producto.idIncidenciaCliente,producto.precioCompra,producto.idProductoPromocion,parametroDescripcion));
                    }
                    // All lines become one multi-row INSERT, for two products "values
                    // (...),(...);", so every line is written in a single execution.
                    insertProductoRemision.Append(string.Join(",", valuesProducto));
                    insertProductoRemision.Append(";");
                    resultado = ExecuteNonQuery(insertProductoRemision.ToString(), tipoConexion);
                }
                // The DTO echoes the keys and tipo only when the header step succeeded.
                remisionDTO.idRemision = remision.idRemision;
                remisionDTO.consecutivo = remision.consecutivo;
                remisionDTO.numeroCotizacion = remision.numeroCotizacion;
                remisionDTO.tipoRemision = remision.tipo;
            }
            // Only a positive consecutivo leads to a flow row, so a record whose consecutivo is 0
            // gets none; this check does not depend on whether the header step wrote anything.
            if (remision.consecutivo > 0 )
            {
                // A missing flujo is replaced by an empty FlujoRemision so its dates can be read
                // below; the new object stays attached to remision.
                if (remision.flujo == null)
                {
                    remision.flujo = new FlujoRemision();
                }
                // The list is replaced for the flow insert, and selectValidarFlujo below finds
                // @idRemision in it as well.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idRemision", remision.idRemision));
                // The new flow always starts as Generado with fechaGuardado set to now, while the
                // cancellation date, user and motive come from the remision header, not from
                // flujo.
                parameters.Add(new MySqlParameter("@estatus", FlujoPedido.Generado));
                parameters.Add(new MySqlParameter("@fechaGuardado", DateTime.Now));
                parameters.Add(new MySqlParameter("@fechaProceso", remision.flujo.fechaProceso));
                parameters.Add(new MySqlParameter("@fechaImpreso", remision.flujo.fechaImpreso));
                parameters.Add(new MySqlParameter("@fechaCargando", remision.flujo.fechaCargando));
                parameters.Add(new MySqlParameter("@fechaRuta", remision.flujo.fechaRuta));
                parameters.Add(new MySqlParameter("@fechaEntregado", remision.flujo.fechaEntregado));
                parameters.Add(new MySqlParameter("@fechaCancelado", remision.fechaCancelacion));
                parameters.Add(new MySqlParameter("@usuarioCancelado", remision.usuarioCancelacion));
                parameters.Add(new MySqlParameter("@motivoCancelacion", remision.motivoCancelacion));
                parameters.Add(new MySqlParameter("@fechaClienteLleva", remision.flujo.fechaClienteLleva));
                parameters.Add(new MySqlParameter("@fechaFrente", remision.flujo.fechaFrente));
                DataTable dataTableAsociado = ExecuteReaderParameters(selectValidarFlujo.ToString(), tipoConexion);
                // When trip 1 already has a flow row nothing is inserted, so saving the same
                // record twice does not duplicate it; resultado is not read after this.
                if (dataTableAsociado.Rows.Count == 0){
                    resultado = ExecuteNonQuery(insertFlujoRemision.ToString(), tipoConexion);
                }
            }
            return remisionDTO;
        }

        /// <summary>
        /// Creates the trip-1 flow row for an existing record with a starting status taken from the
        /// record: Cancelada when estatus is Cancelada, otherwise Impreso when esEnvio is true and
        /// Generado when it is false. It returns the flow read back with obtenerFlujoRemision only
        /// when a row was inserted; when the row already existed or the insert changed nothing it
        /// returns null.
        /// </summary>
        public FlujoRemision registrarFlujo(Remision remision,bool esEnvio, TipoConexion tipoConexion) {
            FlujoRemision flujoRemision = null;
            parameters = new List<MySqlParameter>();
            // An empty flujo is attached when missing, since its dates are read below and the
            // cancellation fields may be copied into it.
            if (remision.flujo == null)
            {
                remision.flujo = new FlujoRemision();
            }
            parameters.Add(new MySqlParameter("@idRemision", remision.idRemision));
            if (remision.estatus == EstatusVentas.Cancelada)
            {
                parameters.Add(new MySqlParameter("@estatus", FlujoPedido.Cancelada));
                // For a cancelled record the cancellation date and motive are copied into flujo
                // first, because the parameters below read them from flujo; usuarioCancelado still
                // comes from the header.
                remision.flujo.fechaCancelado =remision.fechaCancelacion;
                remision.flujo.motivoCancelacion =remision.motivoCancelacion;
            }
            else {
                if (esEnvio)
                {
                    parameters.Add(new MySqlParameter("@estatus", FlujoPedido.Impreso));
                }
                else
                {
                    parameters.Add(new MySqlParameter("@estatus", FlujoPedido.Generado));
                }
            }

            parameters.Add(new MySqlParameter("@fechaGuardado", DateTime.Now));
            parameters.Add(new MySqlParameter("@fechaProceso", remision.flujo.fechaProceso));
            parameters.Add(new MySqlParameter("@fechaImpreso", remision.flujo.fechaImpreso));
            parameters.Add(new MySqlParameter("@fechaCargando", remision.flujo.fechaCargando));
            parameters.Add(new MySqlParameter("@fechaRuta", remision.flujo.fechaRuta));
            parameters.Add(new MySqlParameter("@fechaEntregado", remision.flujo.fechaEntregado));
            parameters.Add(new MySqlParameter("@fechaCancelado", remision.flujo.fechaCancelado));
            parameters.Add(new MySqlParameter("@usuarioCancelado", remision.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@motivoCancelacion", remision.flujo.motivoCancelacion));
            parameters.Add(new MySqlParameter("@fechaClienteLleva", remision.flujo.fechaClienteLleva));
            parameters.Add(new MySqlParameter("@fechaFrente", remision.flujo.fechaFrente));
            int resultado = 0;
            // Same guard as in guardar: an existing trip-1 row means no insert and therefore a
            // null result.
            DataTable dataTableAsociado = ExecuteReaderParameters(selectValidarFlujo.ToString(), tipoConexion);
            if (dataTableAsociado.Rows.Count == 0)
            {
                resultado = ExecuteNonQuery(insertFlujoRemision.ToString(), tipoConexion);
            }
            if(resultado>0){
                // Reads trip 1 back from FLUJO_REMISION (soloLectura false); this call replaces
                // the parameters list with its own.
                flujoRemision = obtenerFlujoRemision(remision.idRemision, 1, tipoConexion,false);
            }
            return flujoRemision;
        }

        /// <summary>
        /// Records one print of a record on the Local connection: the print counter always goes up,
        /// and trip 1's flow moves to Impreso with the print time and impresora only when the
        /// status is Generada, or when it is Pagada or PagadaCobranza and idTipoRemision is 4. With
        /// the default idTipoRemision of -1 a paid record therefore only has its counter raised.
        /// Nothing is returned and neither affected-row count is checked.
        /// </summary>
        public void actualizarNumeroImpresion(long idRemision, string impresora, EstatusVentas estatusRemision, int idTipoRemision = -1)
        {

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            ExecuteNonQuery(updateNumeroImpresion.ToString(), TipoConexion.Local);
            if (estatusRemision == EstatusVentas.Generada || ((estatusRemision == EstatusVentas.Pagada || estatusRemision == EstatusVentas.PagadaCobranza) && idTipoRemision == 4))
            {
                // The list is rebuilt so the flow statement from ConsultaRemision receives
                // @idRemision, @fechaImpreso and @impresora.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idRemision", idRemision));
                parameters.Add(new MySqlParameter("@fechaImpreso", DateTime.Now));
                parameters.Add(new MySqlParameter("@impresora", impresora));
                ExecuteNonQuery(new ConsultaRemision().updateFlujoPedido(FlujoPedido.Impreso).ToString(), TipoConexion.Local);
            }

        }

        public long entityUpdate(Remision remision, TipoConexion tipoConexion)
        {
           
           long id = 0;

           return id;
        }

        /// <summary>
        /// The generic add, remove and list operations are not available in this repository; each
        /// call throws NotSupportedException.
        /// </summary>
        public long entityAdd(Remision remision, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Remision> entityList()
        {
            throw new NotSupportedException();
        }

        public Remision buscar(RemisionDTO remisionDTO, TipoConexion tipoConexion)
        {

            Remision remision = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            parameters.Add(new MySqlParameter("@idRemision", remisionDTO.idRemision));
            if (remisionDTO.consecutivo > 0)
            {
                parameters.Add(new MySqlParameter("@consecutivo", remisionDTO.consecutivo));
            }
            if(remisionDTO.numeroCotizacion>0){
                parameters.Add(new MySqlParameter("@numeroCotizacion", remisionDTO.numeroCotizacion));
            }
            DataTable dataTableRemision = ExecuteReaderParameters(new ConsultaRemision().buscarRemision(remisionDTO).ToString(), tipoConexion);

            // Only the first returned row is mapped; any further rows are ignored.
            if (dataTableRemision != null && dataTableRemision.Rows.Count > 0)
            {
                remision = new Remision();
                DataRow row = dataTableRemision.Rows[0];
                remision.idRemision = long.Parse(row["idRemision"].ToString());
                remision.numeroCotizacion = int.Parse(row["numeroCotizacion"].ToString());
                remision.consecutivo = int.Parse(row["consecutivo"].ToString());
                remision.tipo = new CatalogoTipoRemision(){
                    idTipo=int.Parse(row["tipo"].ToString())
                };
                remision.cliente = new Cliente() { idCliente = long.Parse(row["idCliente"].ToString()) };
                remision.domicilio = new Domicilio() { idDomicilio = long.Parse(row["idDomicilio"].ToString()) };
                // Dates are rebuilt from the row's text with Convert.ToDateTime, which uses the
                // current culture; a NULL column yields an empty string, which makes it throw, and
                // the same holds for the int, long, double and bool parses below, so these columns
                // must be filled.
                remision.fechaEntrega = Convert.ToDateTime(row["fechaEntrega"].ToString());
                remision.sucursal = new Sucursal() { idSucursal = long.Parse(row["idSucursal"].ToString()), abreviatura = row["abreviatura"].ToString() };
                remision.recibe = row["recibe"].ToString();
                remision.estatus = (EstatusVentas)int.Parse(row["estatus"].ToString());
                remision.descuento = double.Parse(row["descuento"].ToString());
                remision.monto = double.Parse(row["monto"].ToString());
                remision.iva = double.Parse(row["iva"].ToString());
                remision.parametro = double.Parse(row["parametro"].ToString());
                remision.envio = double.Parse(row["envio"].ToString());
                remision.envioDomingo = double.Parse(row["envioDomingo"].ToString());
                remision.total = double.Parse(row["total"].ToString());
                // bool.Parse accepts only the texts True or False in any letter case; any other
                // column text throws FormatException.
                remision.impreso = bool.Parse(row["impreso"].ToString());
                remision.atiende = row["atiende"].ToString();
                remision.entrega = Convert.ToDateTime(row["entrega"].ToString());
                remision.fechaPago = Convert.ToDateTime(row["fechaPago"].ToString());
                remision.usuarioPago = row["usuarioPago"].ToString();
                remision.motivoCancelacion = row["motivoCancelacion"].ToString();
                remision.llaveComprobante = row["llaveComprobante"].ToString();
                remision.esFrente = bool.Parse(row["esFrente"].ToString());
                remision.fleteDomingo = bool.Parse(row["fleteDomingo"].ToString());
                remision.pagado = bool.Parse(row["pagado"].ToString());
                remision.envioExpress = bool.Parse(row["envioExpress"].ToString());
                remision.envioCredito = bool.Parse(row["envioCredito"].ToString());
                remision.mejoravit = bool.Parse(row["mejoravit"].ToString());
                remision.montosCeros = bool.Parse(row["montosCeros"].ToString());
                remision.numeroImpresion = int.Parse(row["numeroImpresion"].ToString());
                remision.usuarioCreacion = row["usuarioCreacion"].ToString();
                remision.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                remision.usuarioCancelacion = row["usuarioCancelacion"].ToString();
                remision.fechaCancelacion = Convert.ToDateTime(row["fechaCancelacion"].ToString());
                remision.comentarios = row["comentarios"].ToString();
                remision.esTransferencia = bool.Parse(row["esTransferencia"].ToString());
                remision.equipoDeSeguridad = bool.Parse(row["equipoDeSeguridad"].ToString());
                remision.canal =(CanalVenta) int.Parse(row["canal"].ToString());
                // sucursalPago defaults to id 0 and is overwritten only when the column text is
                // non-blank, so an unpaid record, saved by guardar with a null sucursalPago, reads
                // as branch 0 instead of throwing.
                remision.sucursalPago = new Sucursal() { idSucursal = 0 };
                if (row["sucursalPago"].ToString().Trim().Length > 0) {
                    remision.sucursalPago.idSucursal = long.Parse(row["sucursalPago"].ToString());
                }
                // With soloRemision only the header is returned: productosRemision, flujo and the
                // trip summary are left unset.
                if (remisionDTO.soloRemision)
                {
                    return remision;
                }
                // The line query depends on soloLectura and receives only @idRemision.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idRemision", remision.idRemision));
                DataTable dataTableProductos = ExecuteReaderParameters(new ConsultaRemision().buscarProductosRemision(remisionDTO.soloLectura).ToString(), tipoConexion);
                if (dataTableProductos.Rows.Count > 0)
                {
                    // agrupador numbers the page group of each line and cuantos counts positions
                    // within it. Before each row, when numeroFilasPorPagina minus cuantos reaches
                    // 0 the group closes, so each group holds numeroFilasPorPagina - 1 lines: with
                    // a value of 5, rows 1 to 4 get agrupador 1, row 5 resets cuantos to 1 and
                    // gets agrupador 2, rows 5 to 8 stay in group 2 and row 9 opens group 3.
                    int agrupador = 1;
                    int cuantos = 1;
                    List<ProductoRemision> productosRemision = new List<ProductoRemision>();
                    string descripcion = "";
                    string codigoInterno = "";
                    foreach (DataRow row1 in dataTableProductos.Rows)
                    {
                        // Lines with a positive consecutivoPromocion get "*****PROMO*****"
                        // appended to the upper-cased description.
                        descripcion = row1["descripcion"].ToString().ToUpper()+ (int.Parse(row1["consecutivoPromocion"].ToString())>0?"*****PROMO*****":"");
                        codigoInterno = row1["codigoInterno"].ToString();
                        if ((Mensajes.numeroFilasPorPagina - cuantos) == 0)
                        {
                            cuantos = 1;
                            agrupador++;
                        }


                        // A line whose codigoInterno text is exactly "999999999" and whose total
                        // is negative gets " - [A FAVOR]" appended; the comparison is on text, so
                        // a different spelling of the code is not matched.
                        if (codigoInterno.Equals("999999999") && double.Parse(row1["total"].ToString()) < 0)
                        {
                            descripcion += " - [A FAVOR]";
                        }
                        // cantidadEnviar starts equal to cantidad, idRemisionEnvio takes the
                        // line's idRemision, and idSucursal is copied from the header rather than
                        // from the line row.
                        productosRemision.Add(new ProductoRemision()
                        {
                            idProductoRemision = int.Parse(row1["idProductoRemision"].ToString()),
                            idRemisionEnvio=long.Parse(row1["idRemision"].ToString()),
                            idProducto = long.Parse(row1["idProducto"].ToString()),
                            cantidad = double.Parse(row1["cantidad"].ToString()),
                            cantidadEnviar = double.Parse(row1["cantidad"].ToString()),
                            precio = double.Parse(row1["precio"].ToString()),
                            importe = double.Parse(row1["importe"].ToString()),
                            iva = double.Parse(row1["iva"].ToString()),
                            subtotal = double.Parse(row1["subtotal"].ToString()),
                            descuento = double.Parse(row1["descuento"].ToString()),
                            total = double.Parse(row1["total"].ToString()),
                            idSucursal = remision.sucursal.idSucursal,
                            descripcion = descripcion,
                            codigoInterno = codigoInterno,
                            productoReferencia = long.Parse(row1["productoReferencia"].ToString()),
                            agrupadorPagina = agrupador,
                            cantidadVenta = double.Parse(row1["cantidadVenta"].ToString()),
                            atipica = bool.Parse(row1["atipica"].ToString()),
                            consecutivoPromocion = int.Parse(row1["consecutivoPromocion"].ToString()),
                            idIncidenciaCliente = long.Parse(row1["idIncidenciaCliente"].ToString()),
                            precioCompra = double.Parse(row1["precioCompra"].ToString()),
                            tmpPrecioVenta = double.Parse(row1["tmpPrecioVenta"].ToString()),
                            peso = double.Parse(row1["peso"].ToString()),
                            idProductoPromocion = long.Parse(row1["idProductoPromocion"].ToString())
                        });
                        cuantos++;
                    }
                    remision.productosRemision = productosRemision;
                }
                else
                {
                    // A record without lines gets an empty list rather than null, so callers can
                    // enumerate productosRemision directly.
                    remision.productosRemision = new List<ProductoRemision>();
                }
                // numeroViaje 0 is read as trip 1, and the value is written back into the caller's
                // DTO.
                if (remisionDTO.numeroViaje == 0) {
                    remisionDTO.numeroViaje = 1;
                }
                // If no flow row exists for that trip, remision.flujo is not assigned.
                FlujoRemision flujoRemision = obtenerFlujoRemision(remision.idRemision, remisionDTO.numeroViaje, tipoConexion, remisionDTO.soloLectura);
                if (flujoRemision != null) {
                    remision.flujo = flujoRemision;
                }
                // Defaults to a single trip, which stays in place if the summary query returns no
                // row.
                remision.numeroDeViajes = 1;
                // This summary query reuses the parameter list left by obtenerFlujoRemision, which
                // holds @idRemision and @numeroViaje (forced to 1 when soloLectura is set); the
                // variable dataTableProductos is simply reused to hold its result.
                dataTableProductos = ExecuteReaderParameters(new ConsultaRemision().buscarNumeroFlujosRemisionEnvioNew(Tablas.FLUJO_REMISION).ToString(), tipoConexion);
                if (dataTableProductos != null && dataTableProductos.Rows.Count > 0)
                {
                    row = dataTableProductos.Rows[0];
                    int numeroDeViajes = int.Parse(row["numeroDeViajes"].ToString());
                    int cuantosEntregados = int.Parse(row["cuantosEntregados"].ToString());
                    remision.numeroDeViajes = numeroDeViajes;
                    remision.viajesEntregados = "";
                    // The delivered/pending text and the colour are set only when there is more
                    // than one trip; with one trip viajesEntregados stays empty and
                    // colorEntregados is not assigned.
                    if (numeroDeViajes > 1)
                    {
                        // Pending is the absolute difference of delivered and total trips: 2
                        // delivered out of 3 gives " - [ 2 entregados 1 pendientes ]".
                        remision.viajesEntregados = string.Format(" - [ {0} entregados {1} pendientes ]", cuantosEntregados, Math.Abs(cuantosEntregados - numeroDeViajes));
                        // The percentage is computed in integers before it becomes a double, so
                        // fractions are cut off: 1 of 3 gives 100/3 = 33, which falls between 25
                        // and 50 and picks DarkOrange; 3 of 4 gives 75 and picks GreenYellow; all
                        // delivered gives 100 and picks DarkSeaGreen.
                        double porcentaje = (cuantosEntregados * 100) / numeroDeViajes;
                        if (porcentaje < 25)
                        {
                            remision.colorEntregados = Color.IndianRed;
                        }
                        else if (porcentaje >= 25 && porcentaje < 50)
                        {
                            remision.colorEntregados = Color.DarkOrange;
                        }
                        else if (porcentaje >= 50 && porcentaje < 75)
                        {
                            remision.colorEntregados = Color.Yellow;
                        }
                        else if (porcentaje >= 75 && porcentaje < 100)
                        {
                            remision.colorEntregados = Color.GreenYellow;
                        }
                        else
                        {
                            remision.colorEntregados = Color.DarkSeaGreen;
                        }
                    }

                }
            }
            return remision;
        }

        /// <summary>
        /// Reads the flow row of one trip plus the products shipped on it, or returns null when no
        /// row exists. With soloLectura the table becomes FLUJO_REMISION_LECTURA and the trip is
        /// forced to 1, overriding the argument for both the flow row and the product lookup.
        /// </summary>
        public FlujoRemision obtenerFlujoRemision(long idRemision, int numeroViaje, TipoConexion tipoConexion, bool soloLectura)
        {
            string tipoTabla = Tablas.FLUJO_REMISION;
            if (soloLectura)
            {
                tipoTabla = Tablas.FLUJO_REMISION_LECTURA;
                numeroViaje = 1;
            }
            FlujoRemision flujoRemision = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));
            // The {0} left in selectFlujoRemision is filled here with the chosen table.
            DataTable dataTableFlujo = ExecuteReaderParameters(string.Format(selectFlujoRemision.ToString(), tipoTabla), tipoConexion);
            if (dataTableFlujo != null && dataTableFlujo.Rows.Count > 0)
            {
                flujoRemision = new FlujoRemision();
                DataRow rowFlujo = dataTableFlujo.Rows[0];
                flujoRemision.idRemision = long.Parse(rowFlujo["idRemision"].ToString());
                flujoRemision.estatus = (FlujoPedido)int.Parse(rowFlujo["estatus"].ToString());
                // Date and number columns are parsed from their text, so a NULL in any of them,
                // which becomes an empty string, makes the parse throw; the row is expected to
                // have all of them filled.
                flujoRemision.fechaGuardado = Convert.ToDateTime(rowFlujo["fechaGuardado"].ToString());
                flujoRemision.fechaImpreso = Convert.ToDateTime(rowFlujo["fechaImpreso"].ToString());
                flujoRemision.usuarioImpresion = rowFlujo["usuarioImpresion"].ToString();
                flujoRemision.fechaProceso = Convert.ToDateTime(rowFlujo["fechaProceso"].ToString());
                flujoRemision.usuarioProceso = rowFlujo["usuarioProceso"].ToString();
                flujoRemision.fechaCargando = Convert.ToDateTime(rowFlujo["fechaCargando"].ToString());
                flujoRemision.usuarioCargando = rowFlujo["usuarioCargando"].ToString();
                flujoRemision.fechaRuta = Convert.ToDateTime(rowFlujo["fechaRuta"].ToString());
                flujoRemision.usuarioRuta = rowFlujo["usuarioRuta"].ToString();
                flujoRemision.observacionSalida = rowFlujo["observacionSalida"].ToString();
                // chofer, idCamion and checador become objects carrying only their id; the -1
                // written by insertFlujoRemision comes back as id -1.
                flujoRemision.chofer = new Empleado() { idEmpleado = long.Parse(rowFlujo["chofer"].ToString()) };
                flujoRemision.camion = new Camion() { idCamion = long.Parse(rowFlujo["idCamion"].ToString()) };
                flujoRemision.checador = new Empleado() { idEmpleado = long.Parse(rowFlujo["checador"].ToString()) };
                flujoRemision.fechaEntregado = Convert.ToDateTime(rowFlujo["fechaEntregado"].ToString());
                flujoRemision.usuarioEntregado = rowFlujo["usuarioEntregado"].ToString();
                flujoRemision.observacionEntrega = rowFlujo["observacionEntrega"].ToString();
                flujoRemision.fechaCancelado = Convert.ToDateTime(rowFlujo["fechaCancelado"].ToString());
                flujoRemision.usuarioCancelado = rowFlujo["usuarioCancelado"].ToString();
                flujoRemision.motivoCancelacion = rowFlujo["motivoCancelacion"].ToString();
                flujoRemision.usuarioClienteLleva = rowFlujo["usuarioClienteLleva"].ToString();
                flujoRemision.fechaClienteLleva = Convert.ToDateTime(rowFlujo["fechaClienteLleva"].ToString());
                flujoRemision.usuarioFrente = rowFlujo["usuarioFrente"].ToString();
                flujoRemision.fechaFrente = Convert.ToDateTime(rowFlujo["fechaFrente"].ToString());
                flujoRemision.idSucursalFrente = long.Parse(rowFlujo["idSucursalFrente"].ToString());
                flujoRemision.numeroViaje = int.Parse(rowFlujo["numeroViaje"].ToString());
                flujoRemision.fechaNoEntregado = Convert.ToDateTime(rowFlujo["fechaNoEntregado"].ToString());
                flujoRemision.usuarioNoEntregado = rowFlujo["usuarioNoEntregado"].ToString();
                flujoRemision.observacionNoEntregado = rowFlujo["observacionNoEntregado"].ToString();
                // viajeCompleto, esFaltante and pagado are compared with the text "1"; any other
                // value, including an empty string, reads as "INCOMPLETA" or false.
                flujoRemision.viajeCompleto = rowFlujo["viajeCompleto"].ToString().Equals("1") ? "COMPLETA" : "INCOMPLETA";
                flujoRemision.esFaltante = rowFlujo["esFaltante"].ToString().Equals("1");
                flujoRemision.abonoOriginal = 0;
                flujoRemision.pagado = rowFlujo["pagado"].ToString().Equals("1");
                flujoRemision.kmInicial = double.Parse(rowFlujo["kmInicial"].ToString());
                flujoRemision.kmFinal = double.Parse(rowFlujo["kmFinal"].ToString());
                // TimeSpan.ParseExact with hh\:mm\:ss needs a two-digit hour from 00 to 23 and
                // throws FormatException on anything else, such as an empty text or a value of 24
                // hours or more.
                flujoRemision.llegadaCliente = TimeSpan.ParseExact(rowFlujo["llegadaCliente"].ToString(),"hh\\:mm\\:ss",CultureInfo.InvariantCulture);
                flujoRemision.salidaCliente = TimeSpan.ParseExact(rowFlujo["salidaCliente"].ToString(), "hh\\:mm\\:ss", CultureInfo.InvariantCulture);
                flujoRemision.areaAsignada = long.Parse(rowFlujo["areaAsignada"].ToString());

                // Shipped products of the same trip are attached only when at least one exists;
                // this call replaces the parameters list with the same @idRemision and
                // @numeroViaje.
                List<ProductoEnvio> productosEnvio = productosEnvioTotales(idRemision, numeroViaje, tipoConexion);
                if (productosEnvio != null && productosEnvio.Count() > 0) {
                    flujoRemision.productosViaje = productosEnvio;
                }
            }

            return flujoRemision;
        }

        /// <summary>
        /// Reads the products shipped on one trip, or on every trip when numeroViaje is 0, and
        /// returns null rather than an empty list when there are none.
        /// </summary>
        public List<ProductoEnvio> productosEnvioTotales(long idRemision, int numeroViaje, TipoConexion tipoConexion)
        {
            List<ProductoEnvio> productosEnvio = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));
            string consultaProductosViajes = selectProductosViajeRemision.ToString();
            // Trip 0 drops the trip filter by cutting the exact text of that condition out of the
            // SQL; @numeroViaje stays in the list but is no longer referenced.
            if (numeroViaje == 0) {
                consultaProductosViajes = consultaProductosViajes.Replace("and numeroViaje=@numeroViaje","");
            }

            DataTable dataTableProductoEnvio = ExecuteReaderParameters(consultaProductosViajes, tipoConexion);
            if (dataTableProductoEnvio != null && dataTableProductoEnvio.Rows.Count > 0)
            {
                productosEnvio = new List<ProductoEnvio>();
                foreach (DataRow rowProductoEnvio in dataTableProductoEnvio.Rows)
                {
                    // idProductoEnvio comes from idProductoViaje and idRemisionEnvio from
                    // idRemisionTraspaso; descripcion, codigoInterno, peso, productoReferencia and
                    // cantidadVenta come from the joined product, not from the shipped line.
                    productosEnvio.Add(new ProductoEnvio()
                    {
                        idProductoEnvio = int.Parse(rowProductoEnvio["idProductoViaje"].ToString()),
                        idRemisionEnvio = long.Parse(rowProductoEnvio["idRemisionTraspaso"].ToString()),
                        idProducto = long.Parse(rowProductoEnvio["idProducto"].ToString()),
                        cantidad = double.Parse(rowProductoEnvio["cantidad"].ToString()),
                        cantidadEnviar = double.Parse(rowProductoEnvio["cantidadEnviar"].ToString()),
                        precio = double.Parse(rowProductoEnvio["precio"].ToString()),
                        importe = double.Parse(rowProductoEnvio["importe"].ToString()),
                        iva = double.Parse(rowProductoEnvio["iva"].ToString()),
                        subtotal = double.Parse(rowProductoEnvio["subtotal"].ToString()),
                        descuento = double.Parse(rowProductoEnvio["descuento"].ToString()),
                        total = double.Parse(rowProductoEnvio["total"].ToString()),
                        precioCompra = double.Parse(rowProductoEnvio["precioCompra"].ToString()),
                        numeroViaje = int.Parse(rowProductoEnvio["numeroViaje"].ToString()),
                        descripcion = rowProductoEnvio["descripcion"].ToString(),
                        codigoInterno = rowProductoEnvio["codigoInterno"].ToString(),
                        idProductoRemision=int.Parse(rowProductoEnvio["idProductoRemision"].ToString()),
                        peso = double.Parse(rowProductoEnvio["peso"].ToString()),
                        productoReferencia = long.Parse(rowProductoEnvio["productoReferencia"].ToString()),
                        cantidadVenta = double.Parse(rowProductoEnvio["cantidadVenta"].ToString())
                    });
                }
            }


            return productosEnvio;
        }

        /// <summary>
        /// Turns an existing record into a Generada one: it draws a new consecutivo from the same
        /// sequence guardar uses for accion Guardar, then has ConsultaRemision's generarRemision
        /// statement store it with the status, comments and dates. The id produced alongside the
        /// number is ignored, so the record keeps its idRemision. It returns 0 when no number could
        /// be drawn.
        /// </summary>
        public int generarRemision(Remision remision, string comentarios)
        {
            int consecutivo=0;
            // estatus is set on the object before anything is written, so it reads Generada even
            // when the method returns 0.
            remision.estatus = EstatusVentas.Generada;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            parameters.Add(new MySqlParameter("@CODIGO_MODELO", remision.CODIGO_MODELO));
            DataTable dataTableSecuencia = new DataTable();
            // Drawn on the Local connection for the logged-in branch, whatever the record's own
            // sucursal is.
            dataTableSecuencia = ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), TipoConexion.Local);
            if (dataTableSecuencia != null && dataTableSecuencia.Rows.Count > 0)
            {
                DataRow row = dataTableSecuencia.Rows[0];
                consecutivo = int.Parse(row["consecutivo"].ToString());
                // A sequence value of 0 or below stops here: nothing is updated and that value is
                // returned as it is.
                if (consecutivo > 0)
                {
                    remision.consecutivo = consecutivo;
                    parameters.Clear();
                    parameters.Add(new MySqlParameter("@consecutivo", remision.consecutivo));
                    parameters.Add(new MySqlParameter("@estatus", remision.estatus));
                    parameters.Add(new MySqlParameter("@idRemision", remision.idRemision));
                    parameters.Add(new MySqlParameter("@comentarios", comentarios));
                    parameters.Add(new MySqlParameter("@fechaCreacion", remision.fechaCreacion));
                    parameters.Add(new MySqlParameter("@fechaEntrega", remision.fechaEntrega));
                    // The returned number does not depend on this result: the drawn consecutivo is
                    // returned either way and remision.consecutivo already holds it; only when a
                    // row was updated is remision.flujo set to null.
                    int resultado = ExecuteNonQuery(new ConsultaRemision().generarRemision().ToString(), TipoConexion.Local);
                    if (resultado > 0)
                    {
                        remision.flujo  = null;
                        return consecutivo;
                    }
                }
            }
            return consecutivo;
        }

        /// <summary>
        /// Writes the cancellation data and the estatus given in remision onto the Local header
        /// row; the status is stored as the caller set it, not forced here. It returns
        /// remision.idRemision whatever the update reports, so the return value does not show
        /// whether a row changed.
        /// </summary>
        public long cancelar(Remision remision)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@motivoCancelacion", remision.motivoCancelacion));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", remision.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", remision.fechaCancelacion));
            parameters.Add(new MySqlParameter("@estatus", remision.estatus));
            parameters.Add(new MySqlParameter("@idRemision", remision.idRemision));
            parameters.Add(new MySqlParameter("@tipoCancelacion", remision.tipoCancelacion));
            int resultado = ExecuteNonQuery(updateCancelarRemision.ToString(), TipoConexion.Local);
            return remision.idRemision;
        }

        /// <summary>
        /// Runs the statement ConsultaRemision builds from the record's pagado and impreso flags on
        /// the Local connection and returns the affected row count, widened to long.
        /// </summary>
        public long rehabilitar(Remision remision) {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", remision.idRemision));
            return ExecuteNonQuery(new ConsultaRemision().rehabilitar(remision.pagado,remision.impreso).ToString(),TipoConexion.Local);
        }

        /// <summary>
        /// Marks a record as paid with the given status, the current time, the user and the branch,
        /// returning true when the execution reports at least one affected row. pagado is stored as
        /// 0 for PagadaCobranza and 1 for every other status, and only Pagada also sets pagado=1 on
        /// all of the record's flow rows. So Pagada runs two statements in one execution, while any
        /// other status runs the header update alone.
        /// </summary>
        public bool pagar(long idRemision,string usuarioPago, long sucursalPago, EstatusVentas estatus, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@estatus", estatus));
            parameters.Add(new MySqlParameter("@pagado",estatus==EstatusVentas.PagadaCobranza?0:1));
            parameters.Add(new MySqlParameter("@fechaPago", DateTime.Now));
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            parameters.Add(new MySqlParameter("@usuarioPago", usuarioPago));
            parameters.Add(new MySqlParameter("@sucursalPago", sucursalPago));

           

            string actualizarFlujoRemision = "";
            if (estatus == EstatusVentas.Pagada)
            {
                actualizarFlujoRemision = string.Format("update {0} set pagado=1 where idRemision=@idRemision;",Tablas.FLUJO_REMISION);
            }

            // updatePagarRemision still carries a {0} after its semicolon; it is filled here with
            // the flow update or with an empty string.
            StringBuilder consultaPago = new StringBuilder(string.Format(updatePagarRemision.ToString(), actualizarFlujoRemision));
            int resultado = ExecuteNonQuery(consultaPago.ToString(), tipoConexion);
            if (resultado > 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists records between fechaInicio and fechaFin using the query ConsultaRemision builds
        /// from the DTO; when nothing matches the result is an empty list, not null.
        /// </summary>
        public IEnumerable<ListadoPresupuestoRemision> listaPresupuestosRemisiones(RemisionDTO remisionDTO, TipoConexion tipoConexion)
        {

            List<ListadoPresupuestoRemision> lista = new List<ListadoPresupuestoRemision>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@fechaInicio", remisionDTO.fechaInicio));
            parameters.Add(new MySqlParameter("@fechaFin", remisionDTO.fechaFin));
            DataTable dataTableListaPresupuestos = new DataTable();
            dataTableListaPresupuestos = ExecuteReaderParameters(new ConsultaRemision().listaPresupuestosRemisiones(remisionDTO).ToString(), tipoConexion);
            if (dataTableListaPresupuestos != null && dataTableListaPresupuestos.Rows.Count > 0)
            {
                foreach (DataRow row in dataTableListaPresupuestos.Rows)
                {
                    lista.Add(new ListadoPresupuestoRemision()
                    {
                        idRemision = long.Parse(row["idRemision"].ToString()),
                        numeroCotizacion = int.Parse(row["numeroCotizacion"].ToString()),
                        consecutivo = int.Parse(row["consecutivo"].ToString()),
                        cliente = row["cliente"].ToString(),
                        monto = double.Parse(row["monto"].ToString()),
                        atiende = row["atiende"].ToString(),
                        fecha = Convert.ToDateTime(row["fecha"].ToString()),
                        estatus = (EstatusVentas)int.Parse(row["estatus"].ToString())
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Moves one trip of the flow to flujoRemision.estatus. For most statuses the matching date
        /// on the object is stamped with the current time and sent with that status's own fields as
        /// parameters; ConsultaRemision.updateFlujoPedido then builds the statement for the status
        /// and trip. Generado and Ruteo add no extra parameters, and NoEntregado sends the caller's
        /// fechaNoEntregado instead of now. The same object is returned carrying its new timestamp.
        /// </summary>
        public FlujoRemision updateFlujoPedido(FlujoRemision flujoRemision, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", flujoRemision.idRemision));
            parameters.Add(new MySqlParameter("@numeroViaje",flujoRemision.numeroViaje));
            switch (flujoRemision.estatus)
            {

                case FlujoPedido.Generado:
                    break;
                case FlujoPedido.Impreso:
                    flujoRemision.fechaImpreso = DateTime.Now;
                    // The impresora value is sent along with the print time.
                    parameters.Add(new MySqlParameter("@fechaImpreso", flujoRemision.fechaImpreso));
                    parameters.Add(new MySqlParameter("@impresora", flujoRemision.impresora));
                    break;
                case FlujoPedido.Proceso:
                    flujoRemision.fechaProceso = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaProceso", flujoRemision.fechaProceso));
                    // Proceso also stores areaAsignada.
                    parameters.Add(new MySqlParameter("@areaAsignada", flujoRemision.areaAsignada));
                    break;
                case FlujoPedido.Cargando:
                    flujoRemision.fechaCargando = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaCargando", flujoRemision.fechaCargando));
                    break;
                case FlujoPedido.Ruta:
                    flujoRemision.fechaRuta = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaRuta", DateTime.Now));
                    // Ruta reads chofer, checador and camion and calls ToUpper on
                    // observacionSalida without null checks, so all four must be set; costoViaje
                    // is taken from the camion object.
                    parameters.Add(new MySqlParameter("@chofer", flujoRemision.chofer.idEmpleado));
                    parameters.Add(new MySqlParameter("@checador", flujoRemision.checador.idEmpleado));
                    parameters.Add(new MySqlParameter("@idCamion", flujoRemision.camion.idCamion));
                    parameters.Add(new MySqlParameter("@observacionSalida", flujoRemision.observacionSalida.ToUpper()));
                    parameters.Add(new MySqlParameter("@costoViaje", flujoRemision.camion.costoViaje));
                    break;
                case FlujoPedido.Entregado:
                    flujoRemision.fechaEntregado = DateTime.Now;
                    // Entregado calls ToUpper on observacionEntrega, so it must not be null, and
                    // also sends the km readings and the llegadaCliente and salidaCliente times.
                    parameters.Add(new MySqlParameter("@fechaEntregado", flujoRemision.fechaEntregado));
                    parameters.Add(new MySqlParameter("@observacionEntrega", flujoRemision.observacionEntrega.ToUpper()));
                    parameters.Add(new MySqlParameter("@kmInicial", flujoRemision.kmInicial));
                    parameters.Add(new MySqlParameter("@kmFinal", flujoRemision.kmFinal));
                    parameters.Add(new MySqlParameter("@llegadaCliente", flujoRemision.llegadaCliente));
                    parameters.Add(new MySqlParameter("@salidaCliente", flujoRemision.salidaCliente));
                    break;
                case FlujoPedido.Cancelada:
                    flujoRemision.fechaCancelado = DateTime.Now;
                    // The cancellation date is now, while motive and user come from the flow
                    // object as the caller set them.
                    parameters.Add(new MySqlParameter("@fechaCancelado", flujoRemision.fechaCancelado));
                    parameters.Add(new MySqlParameter("@motivoCancelacion", flujoRemision.motivoCancelacion));
                    parameters.Add(new MySqlParameter("@usuarioCancelado", flujoRemision.usuarioCancelado));
                    break;
                case FlujoPedido.Ruteo:
                    break;
                case FlujoPedido.Frente:
                    // Frente stamps fechaClienteLleva, while Oficina below stamps fechaFrente and
                    // idSucursalFrente; the date names do not follow the status names.
                    flujoRemision.fechaClienteLleva = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaClienteLleva", flujoRemision.fechaClienteLleva));
                    break;
                case FlujoPedido.Oficina:
                    flujoRemision.fechaFrente = DateTime.Now;
                    parameters.Add(new MySqlParameter("@fechaFrente", flujoRemision.fechaFrente));
                    parameters.Add(new MySqlParameter("@idSucursalFrente", flujoRemision.idSucursalFrente));
                    break;
                case FlujoPedido.NoEntregado:
                    // The NoEntregado date, user and observation are all sent as the caller set
                    // them; the object is not stamped.
                    parameters.Add(new MySqlParameter("@fechaNoEntregado", flujoRemision.fechaNoEntregado));
                    parameters.Add(new MySqlParameter("@usuarioNoEntregado", flujoRemision.usuarioNoEntregado));
                    parameters.Add(new MySqlParameter("@observacionNoEntregado", flujoRemision.observacionNoEntregado));
                    break;
            }
            // The statement is run without checking how many rows it changed.
            ExecuteNonQuery(new ConsultaRemision().updateFlujoPedido(flujoRemision.estatus,flujoRemision.numeroViaje).ToString(), tipoConexion);
            return flujoRemision;
        }

        /// <summary>
        /// Reads the invoice concepts of one record into ComprobanteConcepto40 objects; quantities
        /// and amounts are parsed as decimal from text using the current culture, and an empty list
        /// comes back when there are none.
        /// </summary>
        public IEnumerable<ComprobanteConcepto40> conceptosFacturarRemision(long idRemision,TipoConexion tipoConexion)
        {
            List<ComprobanteConcepto40> comprobantesConcepto = new List<ComprobanteConcepto40>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            DataTable dataTableConceptos = new DataTable();
            dataTableConceptos = ExecuteReaderParameters(new ConsultaRemision().obtenerConceptosRemision().ToString(), tipoConexion);
            if (dataTableConceptos != null && dataTableConceptos.Rows.Count > 0)
            {
                foreach (DataRow row in dataTableConceptos.Rows)
                {
                    comprobantesConcepto.Add(new ComprobanteConcepto40()
                    {
                        idRemision = long.Parse(row["idRemision"].ToString()),
                        idProducto = long.Parse(row["idProducto"].ToString()),
                        ClaveProdServ = row["ClaveProdServ"].ToString(),
                        NoIdentificacion = row["NoIdentificacion"].ToString(),
                        Cantidad = decimal.Parse(row["Cantidad"].ToString()),
                        Descripcion = row["Descripcion"].ToString(),
                        ClaveUnidad = row["ClaveUnidad"].ToString(),
                        ValorUnitario = decimal.Parse(row["ValorUnitario"].ToString()),
                        Importe = decimal.Parse(row["Importe"].ToString()),
                        Descuento = decimal.Parse(row["Descuento"].ToString()),
                        montoImpuesto = decimal.Parse(row["montoImpuesto"].ToString()),
                        Unidad = row["Unidad"].ToString(),
                        ObjetoImp = row["ObjetoImp"].ToString(),
                        Impuesto = row["Impuesto"].ToString(),
                        TipoFactor = row["TipoFactor"].ToString(),
                        TasaOCuota = row["TasaOCuota"].ToString()
                    });
                }
            }
            return comprobantesConcepto;
        }

        /// <summary>
        /// Adds flow rows until the record reaches flujoRemision.numeroViaje trips, running one
        /// ConsultaRemision.replicarFlujo statement per missing trip with the given esFaltante and
        /// pagado flags. With trips up to 2 and numeroViaje 4 it runs replicarFlujo(3) and
        /// replicarFlujo(4); with numeroViaje 2 or less it runs nothing. The same object is
        /// returned unchanged.
        /// </summary>
        public FlujoRemision replicarFlujo(FlujoRemision flujoRemision,TipoConexion tipoConexion) {
            // numeroViajesActual must run before the list below is filled, because it replaces the
            // shared parameters list with its own.
            int viajesActuales = numeroViajesActual(flujoRemision.idRemision,tipoConexion);
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision",flujoRemision.idRemision));
            parameters.Add(new MySqlParameter("@esFaltante", flujoRemision.esFaltante ? 1 : 0));
            parameters.Add(new MySqlParameter("@pagado", flujoRemision.pagado?1:0));
            for (int i = viajesActuales + 1; i <= flujoRemision.numeroViaje; i++)
            {
                ExecuteNonQuery(new ConsultaRemision().replicarFlujo(i).ToString(), tipoConexion);
            }
            return flujoRemision;
        }

        /// <summary>
        /// Returns the highest trip number in FLUJO_REMISION for the record. MAX always yields one
        /// row, so the default of 1 applies only when no table comes back; with no flow rows at all
        /// the value is NULL, its text is empty and int.Parse throws.
        /// </summary>
        public int numeroViajesActual(long idRemision, TipoConexion tipoConexion) {
            int numeroViajesActual = 1;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            StringBuilder consulta = new StringBuilder();
            consulta.Append(string.Format("select max(numeroViaje) as numeroViaje from {0} where idRemision=@idRemision",Tablas.FLUJO_REMISION));
            DataTable dataTableNumeroViaje = ExecuteReaderParameters(consulta.ToString(), tipoConexion);
            if (dataTableNumeroViaje!=null&&dataTableNumeroViaje.Rows.Count>0) {
                DataRow row = dataTableNumeroViaje.Rows[0];
                numeroViajesActual = int.Parse(row["numeroViaje"].ToString());
            }
            return numeroViajesActual;
        }

        /// <summary>
        /// Sets one trip to a given status and clears the columns of later stages, returning the
        /// affected row count. Cleared dates are written as '0001-01-01 00:00:00', chofer, checador
        /// and idCamion as -1, costoViaje as 0 and users and observations as NULL. Statuses without
        /// a branch, such as Generado or Ruta, only have estatus changed.
        /// </summary>
        public int regresarFlujoRemisiones(long idRemision, FlujoPedido estatus, int numeroViaje, TipoConexion tipoConexion) {
            string fechasAReemplazar = "";
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            parameters.Add(new MySqlParameter("@estatus", (int)estatus));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));
            // Entregado is recorded as done by 'SISTEMA' with observation 'OK' and a date one day
            // before the server's now, and the route assignment and any NoEntregado data are
            // cleared.
            if (estatus == FlujoPedido.Entregado)
            {
                fechasAReemplazar = ",usuarioEntregado='SISTEMA',observacionEntrega='OK',fechaEntregado=ADDDATE(now(), INTERVAL -1 DAY),"
                                                + "fechaRuta='0001-01-01 00:00:00',usuarioRuta=null,chofer=-1,checador=-1,observacionSalida=null,idCamion=-1,costoViaje=0,"+
                                                "fechaNoEntregado='0001-01-01 00:00:00',usuarioNoEntregado=null,observacionNoEntregado=null ";
            }
            else if (estatus == FlujoPedido.NoEntregado)
            {
                // NoEntregado is stamped now by 'SISTEMA' with a fixed observation and the route
                // assignment is cleared, but the delivery fields are left as they are.
                fechasAReemplazar = ",fechaNoEntregado=now(),usuarioNoEntregado='SISTEMA',observacionNoEntregado='POR LIMPIEZA DE TABLERO',"
                                               + "fechaRuta='0001-01-01 00:00:00',usuarioRuta=null,chofer=-1,checador=-1,observacionSalida=null,idCamion=-1,costoViaje=0 ";
            }
            else if (estatus == FlujoPedido.Impreso)
            {
                // Impreso clears everything from Proceso onward; Proceso below keeps fechaProceso
                // and clears from Cargando on, and Cargando keeps both and clears from Ruta on, so
                // each target keeps the data of the stages up to and including itself.
                fechasAReemplazar = ",fechaProceso='0001-01-01 00:00:00',usuarioProceso=null,fechaCargando='0001-01-01 00:00:00'," +
                    "usuarioCargando=null,fechaRuta='0001-01-01 00:00:00',usuarioRuta=null,chofer=-1,checador=-1,observacionSalida=null,idCamion=-1,costoViaje=0,fechaEntregado='0001-01-01 00:00:00'" +
                    ",usuarioEntregado=null,observacionEntrega=null,fechaNoEntregado='0001-01-01 00:00:00',usuarioNoEntregado=null,observacionNoEntregado=null ";
            }
            else if (estatus == FlujoPedido.Proceso)
            {
                fechasAReemplazar = ",fechaCargando='0001-01-01 00:00:00'," +
                 "usuarioCargando=null,fechaRuta='0001-01-01 00:00:00',usuarioRuta=null,chofer=-1,checador=-1,observacionSalida=null,idCamion=-1,costoViaje=0,fechaEntregado='0001-01-01 00:00:00'" +
                 ",usuarioEntregado=null,observacionEntrega=null,fechaNoEntregado='0001-01-01 00:00:00',usuarioNoEntregado=null,observacionNoEntregado=null ";
            }
            else if (estatus == FlujoPedido.Cargando)
            {
                fechasAReemplazar = ",fechaRuta='0001-01-01 00:00:00',usuarioRuta=null,chofer=-1,checador=-1,observacionSalida=null,idCamion=-1,costoViaje=0," +
                    "fechaEntregado='0001-01-01 00:00:00',usuarioEntregado=null,observacionEntrega=null,fechaNoEntregado='0001-01-01 00:00:00',usuarioNoEntregado=null,observacionNoEntregado=null ";
            }
            // The {0} in regresarFlujoRemision receives the clause list, whose leading comma
            // extends "set estatus=@estatus"; an empty string leaves a statement that updates
            // estatus alone.
            int resultado = ExecuteNonQuery(string.Format(regresarFlujoRemision.ToString(), fechasAReemplazar), tipoConexion);
            return resultado;
        }

        /// <summary>
        /// Edits an already saved record: it updates the header through
        /// ConsultaRemision.cambiarDatos and, only if that changed a row, applies line changes and
        /// optionally replaces the single line priced at envio or envioDomingo. The header goes to
        /// Externa when vieneDeEnvio is set, but the line statements always use tipoConexion. The
        /// returned count is the header's, or the count of the last statement of the
        /// cambiarEnvioExpress block when that block runs past its lookup.
        /// </summary>
        public int cambiarDatos(Remision remision, bool cambiarEnvioExpress, bool envioDomingo, bool vieneDeEnvio, TipoConexion tipoConexion) {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", remision.idRemision));
            parameters.Add(new MySqlParameter("@consecutivo", remision.consecutivo));
            // fechaEntrega is sent as a full date-time string and entrega as a date-only string,
            // both in fixed patterns, and the booleans as 1 or 0.
            parameters.Add(new MySqlParameter("@fechaEntrega", remision.fechaEntrega.ToString("yyyy-MM-dd HH:mm:ss")));
            parameters.Add(new MySqlParameter("@entrega", remision.entrega.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@comentarios", remision.comentarios));
            parameters.Add(new MySqlParameter("@esTransferencia", remision.esTransferencia?1:0));
            parameters.Add(new MySqlParameter("@equipoDeSeguridad", remision.equipoDeSeguridad?1:0));
            parameters.Add(new MySqlParameter("@canal", (int)remision.canal));
            parameters.Add(new MySqlParameter("@envioExpress", remision.envioExpress?1:0));
            parameters.Add(new MySqlParameter("@iva", remision.iva));
            parameters.Add(new MySqlParameter("@monto", remision.monto));
            parameters.Add(new MySqlParameter("@total", remision.total));
            parameters.Add(new MySqlParameter("@envio", remision.envio));
            parameters.Add(new MySqlParameter("@envioDomingo", remision.envioDomingo));
            parameters.Add(new MySqlParameter("@tipo", remision.tipo.idTipo));
            parameters.Add(new MySqlParameter("@mejoravit", remision.mejoravit?1:0));
            parameters.Add(new MySqlParameter("@recibe", remision.recibe));
            parameters.Add(new MySqlParameter("@idCliente", remision.cliente.idCliente));
            parameters.Add(new MySqlParameter("@idDomicilio", remision.domicilio.idDomicilio));
            int resultado = ExecuteNonQuery(new ConsultaRemision().cambiarDatos(cambiarEnvioExpress, remision.productosRemision.Count() > 0,vieneDeEnvio).ToString(), vieneDeEnvio ? TipoConexion.Externa : tipoConexion);
            if(resultado>0){
                if (remision.productosRemision.Count() > 0)
                {
                    insertProductoRemision = new StringBuilder("");
                    List<string> valuesProducto = new List<string>();
                    List<string> queryUpdates = new List<string>();
                    int indiceDescripcion = 0;
                    foreach (ProductoRemision producto in remision.productosRemision)
                    {
                        // Each line is handled by idProductoRemision and cantidad: an existing
                        // line with cantidad 0 is deleted, an existing line with any other
                        // cantidad is updated in place, and a line without a positive
                        // idProductoRemision is inserted. Lines with ids 10 and 11 and quantities
                        // 0 and 3 plus one new line give a DELETE for 10, an UPDATE for 11 and one
                        // INSERT row.
                        if (producto.idProductoRemision > 0)
                        {
                            
                            if (producto.cantidad == 0)
                            {
                                queryUpdates.Add(string.Format("delete from {0} where idRemision={1} and idProductoRemision={2}",Tablas.PRODUCTO_REMISION,remision.idRemision,producto.idProductoRemision));
                            }
                            else
                            {
                                // Only updated lines send a description, as a numbered parameter;
                                // a null descripcionAlternativa is stored as an empty string, and
                                // new lines get no description column at all.
                                string parametroDescripcion = "@descripcionProducto" + indiceDescripcion++;
                                parameters.Add(new MySqlParameter(parametroDescripcion, producto.descripcionAlternativa ?? string.Empty));
                                queryUpdates.Add(string.Format("update {0} set precio={1},importe={2},subtotal={3},total={4},cantidad={7},descripcion={8} where idRemision={5} and idProductoRemision={6}",
                                  Tablas.PRODUCTO_REMISION, producto.precio, producto.importe, producto.subtotal, producto.total,remision.idRemision, producto.idProductoRemision, producto.cantidad, parametroDescripcion));
                            }
                        }
                        else
                        {
                            // New lines are written with 12 columns, without precioCompra,
                            // idProductoPromocion and descripcion, all of which guardar's insert
                            // includes.
                            valuesProducto.Add(string.Format(CultureInfo.InvariantCulture, "({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11})",
                           remision.idRemision, producto.idProducto, producto.cantidad, producto.precio, producto.importe, producto.iva, producto.subtotal, producto.descuento, producto.total, producto.atipica, producto.consecutivoPromocion, producto.idIncidenciaCliente));
                        }
                    }
                    // The INSERT ends with ";" so the DELETE and UPDATE statements joined with ";
                    // " can follow it in the same batch, and the batch runs only when it is
                    // non-blank.
                    if (valuesProducto.Count() > 0)
                    {
                        insertProductoRemision.Append(string.Format("insert into {0} (idRemision,idProducto,cantidad,precio,importe,iva,subtotal,descuento,total,atipica, consecutivoPromocion,idIncidenciaCliente) values ", Tablas.PRODUCTO_REMISION));
                        insertProductoRemision.Append(string.Join(",", valuesProducto));
                        insertProductoRemision.Append(";");
                    }
                    if (queryUpdates.Count() > 0) {
                        insertProductoRemision.Append(string.Join("; ", queryUpdates));
                    }
                    if (insertProductoRemision.ToString().Trim().Length > 0)
                    {
                        // Its count is not kept; resultado still holds the header update's count.
                        int resultado2 = ExecuteNonQuery(insertProductoRemision.ToString(), tipoConexion);
                    }
                    
                }
                // Removes every line whose product has codigoInterno '999999', '9999999' or
                // '99999999' and adds exactly one new line for one of them; if the lookup finds
                // none of those products the method stops and returns the header result.
                if (cambiarEnvioExpress) { 
                    
                    DataTable dataTableInfo=ExecuteReaderParameters(string.Format("select idProducto, codigoInterno from {0} where codigoInterno in ('999999','9999999','99999999')",Tablas.PRODUCTO), tipoConexion);
                    if (dataTableInfo == null || dataTableInfo.Rows.Count == 0)
                    {
                        return resultado;
                    }
                    Dictionary<string, string> productos = new Dictionary<string, string>();
                    StringBuilder queryBuilder = new StringBuilder("");
                    foreach (DataRow row in dataTableInfo.Rows) {
                        // The map goes from codigoInterno text to idProducto text; two products
                        // sharing one of these codes would make Dictionary.Add throw
                        // ArgumentException.
                        productos.Add(row["codigoInterno"].ToString(), row["idProducto"].ToString());
                        queryBuilder.Append(string.Format("delete from {0} where idRemision=@idRemision and idProducto={1}; ",Tablas.PRODUCTO_REMISION,row["idProducto"].ToString()));
                    }
                    if (queryBuilder.ToString().Trim().Length > 0) {
                        resultado=ExecuteNonQuery(queryBuilder.ToString(), tipoConexion);
                    }
                    queryBuilder = new StringBuilder("");
                    // The code is picked by two flags: envioExpress gives '99999999' priced at
                    // remision.envioDomingo when the envioDomingo argument is true and at
                    // remision.envio otherwise; without envioExpress, envioDomingo gives '9999999'
                    // at remision.envioDomingo and otherwise '999999' at remision.envio. An envio
                    // of 250.5 writes (@idRemision,id,1,250.5,250.5,0,250.5,0,250.5,0, 0,0). A
                    // code missing from the lookup makes the indexer throw KeyNotFoundException.
                    if (remision.envioExpress)
                    {
                        queryBuilder.Append(string.Format("insert into {0} (idRemision,idProducto,cantidad,precio,importe,iva,subtotal,descuento,total,atipica, consecutivoPromocion,idIncidenciaCliente)", Tablas.PRODUCTO_REMISION));
                        queryBuilder.Append(" values ");
                        queryBuilder.Append(string.Format(CultureInfo.InvariantCulture, "(@idRemision,{0},1,{1},{1},0,{1},0,{1},0, 0,0) ", productos["99999999"], envioDomingo? remision.envioDomingo : remision.envio));
                    }
                    else
                    {
                        if (envioDomingo)
                        {
                            queryBuilder.Append(string.Format("insert into {0} (idRemision,idProducto,cantidad,precio,importe,iva,subtotal,descuento,total,atipica, consecutivoPromocion,idIncidenciaCliente)", Tablas.PRODUCTO_REMISION));
                            queryBuilder.Append(" values ");
                            queryBuilder.Append(string.Format(CultureInfo.InvariantCulture, "(@idRemision,{0},1,{1},{1},0,{1},0,{1},0, 0,0) ", productos["9999999"], remision.envioDomingo));
                        }
                        else
                        {
                            queryBuilder.Append(string.Format("insert into {0} (idRemision,idProducto,cantidad,precio,importe,iva,subtotal,descuento,total,atipica, consecutivoPromocion,idIncidenciaCliente)", Tablas.PRODUCTO_REMISION));
                            queryBuilder.Append(" values ");
                            queryBuilder.Append(string.Format(CultureInfo.InvariantCulture, "(@idRemision,{0},1,{1},{1},0,{1},0,{1},0, 0,0) ", productos["999999"], remision.envio));
                        }
                    }
                    // resultado becomes the insert's count, which is what the method returns in
                    // this case.
                    resultado=ExecuteNonQuery(queryBuilder.ToString(), tipoConexion);
                }
            }
            return resultado;
        }

        /// <summary>
        /// Saves a comment with the statement ConsultaRemision builds for its idComentarioRemision;
        /// if that succeeded, the comment has esCodigoQR and tieneEnvio, and the save was not
        /// already on Externa, it is saved again on Externa with the statement built for id 0. The
        /// same parameters list feeds both runs, and only the first run's count is returned.
        /// </summary>
        public int guardarComentarios(ComentarioRemision comentario, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idComentarioRemision", comentario.idComentarioRemision));
            parameters.Add(new MySqlParameter("@idRemision", comentario.idRemision));
            parameters.Add(new MySqlParameter("@comentarios", comentario.comentarios));
            parameters.Add(new MySqlParameter("@usuarioCreacion", comentario.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", comentario.fechaCreacion));
            parameters.Add(new MySqlParameter("@elemento", comentario.elemento));
            int resultado = ExecuteNonQuery(new ConsultaRemision().guardarComentarios(comentario.idComentarioRemision).ToString(),tipoConexion);
            if (resultado > 0 && comentario.esCodigoQR && comentario.tieneEnvio && tipoConexion!=TipoConexion.Externa) {
                ExecuteNonQuery(new ConsultaRemision().guardarComentarios(0).ToString(), TipoConexion.Externa);
            }
            return resultado;
        }

        /// <summary>
        /// Gathers comments from the Local database first and then from Externa, whatever
        /// tipoConexion says, and numbers them in one running sequence: 3 local and 2 external
        /// comments get consecutivo 1 to 3 and 4 to 5. Both queries use the same parameters and the
        /// same builder output for elemento.
        /// </summary>
        public IEnumerable<ComentarioRemision> listaComentarios(long idRemision,Elemento elemento, TipoConexion tipoConexion)
        {
            List<ComentarioRemision> comentarios = new List<ComentarioRemision>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            parameters.Add(new MySqlParameter("@elemento", elemento));
            DataTable dataTableComentarios = new DataTable();
            dataTableComentarios = ExecuteReaderParameters(new ConsultaRemision().listaComentarios(elemento).ToString(),TipoConexion.Local);
            int numero = 0;
            if (dataTableComentarios != null && dataTableComentarios.Rows.Count > 0)
            {
                foreach (DataRow row in dataTableComentarios.Rows) {
                    comentarios.Add(new ComentarioRemision() { 
                        consecutivo=++numero,
                        idComentarioRemision=int.Parse(row["idComentarioRemision"].ToString()),
                        idRemision = long.Parse(row["idRemision"].ToString()),
                        comentarios=row["comentarios"].ToString(),
                        usuarioCreacion =row["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                        elemento=(Elemento)int.Parse(row["elemento"].ToString())
                    });
                }
            }
            dataTableComentarios = ExecuteReaderParameters(new ConsultaRemision().listaComentarios(elemento).ToString(), TipoConexion.Externa);
            if (dataTableComentarios != null && dataTableComentarios.Rows.Count > 0)
            {
                foreach (DataRow row in dataTableComentarios.Rows)
                {
                    comentarios.Add(new ComentarioRemision()
                    {
                        consecutivo = ++numero,
                        idComentarioRemision = int.Parse(row["idComentarioRemision"].ToString()),
                        idRemision = long.Parse(row["idRemision"].ToString()),
                        comentarios = row["comentarios"].ToString(),
                        usuarioCreacion = row["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                        elemento = (Elemento)int.Parse(row["elemento"].ToString())
                    });
                }
            }
            return comentarios;
        }

        /// <summary>
        /// Reads every trip row of a record, giving each its status date through
        /// obtenerFechaEstatus, and returns null rather than an empty list when there are none.
        /// Unlike obtenerFlujoRemision it sets tipoViaje to "FALTANTE" or "VIAJE NORMAL", does not
        /// read areaAsignada and attaches no shipped products; the idSucursal argument is not used
        /// in the query.
        /// </summary>
        public List<FlujoRemision> obtenerFlujosRemision(long idRemision, long idSucursal, TipoConexion tipoConexion)
        {
            List<FlujoRemision> flujosRemisiones = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            DataTable dataTableFlujos = ExecuteReaderParameters(selectFlujosRemision.ToString(), tipoConexion);
            if (dataTableFlujos.Rows.Count > 0)
            {
                flujosRemisiones = new List<FlujoRemision>();
                foreach (DataRow rowFlujo in dataTableFlujos.Rows)
                {
                    FlujoRemision flujoRemision = new FlujoRemision();
                    flujoRemision.idRemision = long.Parse(rowFlujo["idRemision"].ToString());
                    flujoRemision.estatus = (FlujoPedido)int.Parse(rowFlujo["estatus"].ToString());
                    flujoRemision.fechaGuardado = Convert.ToDateTime(rowFlujo["fechaGuardado"].ToString());
                    flujoRemision.fechaImpreso = Convert.ToDateTime(rowFlujo["fechaImpreso"].ToString());
                    flujoRemision.usuarioImpresion = rowFlujo["usuarioImpresion"].ToString();
                    flujoRemision.fechaProceso = Convert.ToDateTime(rowFlujo["fechaProceso"].ToString());
                    flujoRemision.usuarioProceso = rowFlujo["usuarioProceso"].ToString();
                    flujoRemision.fechaCargando = Convert.ToDateTime(rowFlujo["fechaCargando"].ToString());
                    flujoRemision.usuarioCargando = rowFlujo["usuarioCargando"].ToString();
                    flujoRemision.fechaRuta = Convert.ToDateTime(rowFlujo["fechaRuta"].ToString());
                    flujoRemision.usuarioRuta = rowFlujo["usuarioRuta"].ToString();
                    flujoRemision.observacionSalida = rowFlujo["observacionSalida"].ToString();
                    flujoRemision.chofer = new Empleado() { idEmpleado = long.Parse(rowFlujo["chofer"].ToString()) };
                    flujoRemision.camion = new Camion() { idCamion = long.Parse(rowFlujo["idCamion"].ToString()) };
                    flujoRemision.checador = new Empleado() { idEmpleado = long.Parse(rowFlujo["checador"].ToString()) };
                    flujoRemision.fechaEntregado = Convert.ToDateTime(rowFlujo["fechaEntregado"].ToString());
                    flujoRemision.usuarioEntregado = rowFlujo["usuarioEntregado"].ToString();
                    flujoRemision.observacionEntrega = rowFlujo["observacionEntrega"].ToString();
                    flujoRemision.fechaCancelado = Convert.ToDateTime(rowFlujo["fechaCancelado"].ToString());
                    flujoRemision.usuarioCancelado = rowFlujo["usuarioCancelado"].ToString();
                    flujoRemision.motivoCancelacion = rowFlujo["motivoCancelacion"].ToString();
                    flujoRemision.usuarioClienteLleva = rowFlujo["usuarioClienteLleva"].ToString();
                    flujoRemision.fechaClienteLleva = Convert.ToDateTime(rowFlujo["fechaClienteLleva"].ToString());
                    flujoRemision.usuarioFrente = rowFlujo["usuarioFrente"].ToString();
                    flujoRemision.fechaFrente = Convert.ToDateTime(rowFlujo["fechaFrente"].ToString());
                    flujoRemision.idSucursalFrente = long.Parse(rowFlujo["idSucursalFrente"].ToString());
                    flujoRemision.numeroViaje = int.Parse(rowFlujo["numeroViaje"].ToString());
                    flujoRemision.fechaNoEntregado = Convert.ToDateTime(rowFlujo["fechaNoEntregado"].ToString());
                    flujoRemision.usuarioNoEntregado = rowFlujo["usuarioNoEntregado"].ToString();
                    flujoRemision.observacionNoEntregado = rowFlujo["observacionNoEntregado"].ToString();
                    flujoRemision.viajeCompleto = rowFlujo["viajeCompleto"].ToString().Equals("1")?"COMPLETA":"INCOMPLETA";
                    flujoRemision.tipoViaje = rowFlujo["esFaltante"].ToString().Equals("1")?"FALTANTE":"VIAJE NORMAL";
                    flujoRemision.abonoOriginal = 0;

                    flujoRemision.pagado = rowFlujo["pagado"].ToString().Equals("1");
                    flujoRemision.kmInicial = double.Parse(rowFlujo["kmInicial"].ToString());
                    flujoRemision.kmFinal = double.Parse(rowFlujo["kmFinal"].ToString());
                    flujoRemision.llegadaCliente = TimeSpan.ParseExact(rowFlujo["llegadaCliente"].ToString(),"hh\\:mm\\:ss",CultureInfo.InvariantCulture);
                    flujoRemision.salidaCliente = TimeSpan.ParseExact(rowFlujo["salidaCliente"].ToString(), "hh\\:mm\\:ss", CultureInfo.InvariantCulture);

                    // Derived last because obtenerFechaEstatus reads the dates already set on the
                    // object.
                    flujoRemision.fechaEstatus = obtenerFechaEstatus(flujoRemision);

                    flujosRemisiones.Add(flujoRemision);
                }
            }


            return flujosRemisiones;
        }
        /// <summary>
        /// Picks the stored date that belongs to the flow's current status; statuses without a
        /// case, such as Ruteo, Frente or Oficina, get the current time instead.
        /// </summary>
        private DateTime obtenerFechaEstatus(FlujoRemision flujoRegreso) {
            switch (flujoRegreso.estatus) {
            	    case FlujoPedido.Generado:
                        return flujoRegreso.fechaGuardado;
                    case FlujoPedido.Impreso: 
                        return flujoRegreso.fechaImpreso;
                    case FlujoPedido.Proceso: 
                        return flujoRegreso.fechaProceso;
                    case FlujoPedido.Cargando: 
                        return flujoRegreso.fechaCargando;
                    case FlujoPedido.Ruta: 
                        return flujoRegreso.fechaRuta;
                    case FlujoPedido.Entregado: 
                        return flujoRegreso.fechaEntregado;
                    case FlujoPedido.Cancelada: 
                        return flujoRegreso.fechaCancelado;
                    case FlujoPedido.NoEntregado: 
                        return flujoRegreso.fechaNoEntregado;
                    default:
                        return DateTime.Now;
                }
        }

        /// <summary>
        /// Writes the products shipped on one trip and marks that trip complete in the same batch.
        /// On Externa the ENVIO row is marked, and when montoDivision is positive its total, abono
        /// and restante are also set; on Local the FLUJO_REMISION row is marked for a Remision and
        /// the FLUJO_TRASPASO row, matched by idTraspaso, for any other element type. It returns
        /// the count the batch reports.
        /// </summary>
        public int guardarProductosEnvioRemision(long idRemisionTraspaso, int numeroViaje, List<ProductoEnvio> productosViaje, TipoElemento tipoElemento,double montoDivision, double abono, double restante, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemisionTraspaso));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));
            insertProductosViajeRemision = new StringBuilder(string.Format("insert into {0} (idRemisionTraspaso,idProducto,cantidad,cantidadEnviar,precio,importe,iva,subtotal,descuento,total,numeroViaje,idProductoRemision) values ", Tablas.PRODUCTO_VIAJE_REMISION));
            List<string> productos = new List<string>();
            foreach (ProductoEnvio producto in productosViaje)
            {
                // Numbers are formatted with InvariantCulture, and the trip number comes from the
                // argument rather than from each ProductoEnvio.
                productos.Add(string.Format(CultureInfo.InvariantCulture, "({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11})",
                    idRemisionTraspaso, producto.idProducto, producto.cantidad, producto.cantidadEnviar, producto.precio, producto.importe, producto.iva, producto.subtotal, producto.descuento, producto.total, numeroViaje, producto.idProductoRemision));
            }

            insertProductosViajeRemision.Append(string.Join(",", productos));
            insertProductosViajeRemision.Append(";");
            if (tipoConexion == TipoConexion.Externa)
            {
                // With montoDivision at 0 or below the ENVIO amounts are left unchanged and only
                // the completion flag is set.
                if (montoDivision > 0)
                {
                    insertProductosViajeRemision.Append(string.Format("update {0} set viajeCompleto=1,total={1},abono={2},restante={3} where idRemision=@idRemision and numeroViaje=@numeroViaje",
                        Tablas.ENVIO, montoDivision, abono, restante));
                }
                else
                {
                    insertProductosViajeRemision.Append(string.Format("update {0} set viajeCompleto=1 where idRemision=@idRemision and numeroViaje=@numeroViaje",
                        Tablas.ENVIO));
                }
            }
            else {
                if (tipoElemento == TipoElemento.Remision)
                {
                    insertProductosViajeRemision.Append(string.Format("update {0} set viajeCompleto=1 where idRemision=@idRemision and numeroViaje=@numeroViaje",
                        Tablas.FLUJO_REMISION));
                }
                else {
                    // Traspaso flows are keyed by idTraspaso, but the value still travels in
                    // @idRemision.
                    insertProductosViajeRemision.Append(string.Format("update {0} set viajeCompleto=1 where idTraspaso=@idRemision and numeroViaje=@numeroViaje",
                        Tablas.FLUJO_TRASPASO));
                }
            }
            
            return ExecuteNonQuery(insertProductosViajeRemision.ToString(), tipoConexion);
        }

        /// <summary>
        /// Same product insert as the overload above, but always on Externa and without marking the
        /// trip complete.
        /// </summary>
        public int guardarProductosEnvioRemision(long idRemisionTraspaso, int numeroViaje, List<ProductoEnvio> productosViaje)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemisionTraspaso));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));
            insertProductosViajeRemision= new StringBuilder(string.Format("insert into {0} (idRemisionTraspaso,idProducto,cantidad,cantidadEnviar,precio,importe,iva,subtotal,descuento,total,numeroViaje,idProductoRemision) values ", Tablas.PRODUCTO_VIAJE_REMISION));
            List<string> productos = new List<string>();
            foreach (ProductoEnvio producto in productosViaje)
            {
                productos.Add(string.Format(CultureInfo.InvariantCulture, "({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11})",
                    idRemisionTraspaso, producto.idProducto, producto.cantidad, producto.cantidadEnviar, producto.precio, producto.importe, producto.iva, producto.subtotal, producto.descuento, producto.total, numeroViaje, producto.idProductoRemision));
            }
            insertProductosViajeRemision.Append(string.Join(",", productos));
            insertProductosViajeRemision.Append(";");
            return ExecuteNonQuery(insertProductosViajeRemision.ToString(), TipoConexion.Externa);
        }

        /// <summary>
        /// Deletes the row of one trip from ENVIO (Externa), FLUJO_REMISION (Local, Remision) or
        /// FLUJO_TRASPASO (any other element type) only while viajeCompleto is 0, so a completed
        /// trip stays; its shipped products are not touched. Returns the affected count.
        /// </summary>
        public int eliminarFlujoEnvio(long idRemisionTraspaso, int numeroViaje, TipoElemento tipoElemento, TipoConexion tipoConexion)
        {
            int resultado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemisionTraspaso));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));
            if (tipoElemento == TipoElemento.Remision)
            {
                if (tipoConexion == TipoConexion.Externa)
                {
                    resultado = ExecuteNonQuery(
                string.Format("delete from {0} where idRemision=@idRemision and numeroViaje=@numeroViaje and viajeCompleto=0 ", Tablas.ENVIO),tipoConexion);
                }
                else
                {
                    resultado = ExecuteNonQuery(
                string.Format("delete from {0} where idRemision=@idRemision and numeroViaje=@numeroViaje and viajeCompleto=0 ", Tablas.FLUJO_REMISION), tipoConexion);
                }
            }
            else {
                resultado = ExecuteNonQuery(
              string.Format("delete from {0} where idTraspaso=@idRemision and numeroViaje=@numeroViaje and viajeCompleto=0 ", Tablas.FLUJO_TRASPASO), tipoConexion);
            }
            return resultado;
        }

        /// <summary>
        /// Undoes guardarProductosEnvioRemision for one trip: deletes the trip's shipped products
        /// and sets viajeCompleto back to 0 in the table chosen by connection and element type,
        /// after which eliminarFlujoEnvio can remove the trip.
        /// </summary>
        public int marcarIncompletoFlujoEnvio(long idRemisionTraspaso, int numeroViaje, TipoElemento tipoElemento, TipoConexion tipoConexion)
        {

            int resultado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemisionTraspaso));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));
            if (tipoElemento == TipoElemento.Remision)
            {
                if (tipoConexion == TipoConexion.Externa)
                {
                    // The product delete and the flag reset travel in one batch, products first.
                    resultado = ExecuteNonQuery(
                string.Format("delete from {0} where idRemisionTraspaso=@idRemision and numeroViaje=@numeroViaje; " +
                "update {1} set viajeCompleto=0 where idRemision=@idRemision and numeroViaje=@numeroViaje; ", Tablas.PRODUCTO_VIAJE_REMISION, Tablas.ENVIO), tipoConexion);
                }
                else
                {
                    resultado = ExecuteNonQuery(
                string.Format("delete from {0} where idRemisionTraspaso=@idRemision and numeroViaje=@numeroViaje; " +
                "update {1} set viajeCompleto=0 where idRemision=@idRemision and numeroViaje=@numeroViaje; ", Tablas.PRODUCTO_VIAJE_REMISION, Tablas.FLUJO_REMISION), tipoConexion);
                }

            }
            else {
                resultado = ExecuteNonQuery(
              string.Format("delete from {0} where idRemisionTraspaso=@idRemision and numeroViaje=@numeroViaje; " +
                "update {1} set viajeCompleto=0 where idTraspaso=@idRemision and numeroViaje=@numeroViaje; ", Tablas.PRODUCTO_VIAJE_REMISION, Tablas.FLUJO_TRASPASO), tipoConexion);
            }
           
           
            return resultado;
        }


        /// <summary>
        /// Reduces a record to its first trip: all trips become incomplete, every trip above 1 is
        /// deleted and all shipped products of the id are removed. For trips 1 to 3 this leaves
        /// only trip 1, with viajeCompleto 0 and no shipped products.
        /// </summary>
        public int eliminarTodoFlujoEnvio(long idRemisionTraspaso, TipoElemento tipoElemento, TipoConexion tipoConexion)
        {
            int resultado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemisionTraspaso));
            if (tipoElemento == TipoElemento.Remision)
            {
                if (tipoConexion == TipoConexion.Externa)
                {
                    resultado = ExecuteNonQuery(
               string.Format("update {0} set viajeCompleto=0 where idRemision=@idRemision;" +
               "delete from {0} where idRemision = @idRemision and numeroViaje > 1;" +
               "delete from {1} where idRemisionTraspaso = @idRemision; ",
               Tablas.ENVIO, Tablas.PRODUCTO_VIAJE_REMISION), tipoConexion);
                }
                else
                {
                    resultado = ExecuteNonQuery(
               string.Format("update {0} set viajeCompleto=0 where idRemision=@idRemision;" +
               "delete from {0} where idRemision = @idRemision and numeroViaje > 1;" +
               "delete from {1} where idRemisionTraspaso=@idRemision;",
               Tablas.FLUJO_REMISION, Tablas.PRODUCTO_VIAJE_REMISION), tipoConexion);
                }
            }
            else {
                resultado = ExecuteNonQuery(
               string.Format("update {0} set viajeCompleto=0 where idTraspaso=@idRemision;" +
               "delete from {0} where idTraspaso = @idRemision and numeroViaje > 1;" +
               "delete from {1} where idRemisionTraspaso=@idRemision;",
               Tablas.FLUJO_TRASPASO, Tablas.PRODUCTO_VIAJE_REMISION), tipoConexion);
            }



            return resultado;
        }

        /// <summary>
        /// Deletes one comment by id on the given connection and returns how many rows were
        /// removed.
        /// </summary>
        public int eliminarComentarios(int idComentarioRemision, TipoConexion tipoConexion)
        {
            int resultado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idComentarioRemision", idComentarioRemision));
            resultado = ExecuteNonQuery(
                string.Format("delete from {0} where idComentarioRemision=@idComentarioRemision ", Tablas.COMENTARIO_REMISION),tipoConexion);
           
            return resultado;
        }

        /// <summary>
        /// Reads a record's status within one branch; when no row matches, for instance because the
        /// branch differs, it returns Cotizada instead of signalling absence.
        /// </summary>
        public EstatusVentas obtenerEstatusRemision(long idRemision, long idSucursal, TipoConexion tipoConexion) {
            EstatusVentas estatusRemision = EstatusVentas.Cotizada;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            DataTable dataTable = ExecuteReaderParameters(string.Format("select estatus from {0} where idRemision=@idRemision and idSucursal=@idSucursal ",Tablas.REMISION) , tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                estatusRemision = (EstatusVentas)int.Parse(dataTable.Rows[0]["estatus"].ToString());
            }
            return estatusRemision;
        }

        /// <summary>
        /// Reads only the status of trip 1, returning FlujoPedido.Desconocido when there is no flow
        /// row.
        /// </summary>
        public FlujoPedido obtenerFlujoRemision(long idRemision,TipoConexion tipoConexion) {
            FlujoPedido estatusFlujo = FlujoPedido.Desconocido;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            DataTable dataTable = ExecuteReaderParameters(string.Format("select estatus from {0} where idRemision=@idRemision and numeroViaje=1 ",Tablas.FLUJO_REMISION), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                estatusFlujo = (FlujoPedido)int.Parse(dataTable.Rows[0]["estatus"].ToString());
            }
            return estatusFlujo;
        }

        /// <summary>
        /// Returns the impreso flag, false when the record is not found; Convert.ToBoolean on the
        /// text accepts only True or False, so any other text throws FormatException.
        /// </summary>
        public bool remisionImpresa(long idRemision, TipoConexion tipoConexion) {
            bool impresa = false;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision",idRemision));
            DataTable dataTable = ExecuteReaderParameters(string.Format("select impreso from {0} where idRemision=@idRemision ", Tablas.REMISION), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                impresa = Convert.ToBoolean(dataTable.Rows[0]["impreso"].ToString());
            }
            return impresa;
        }

        /// <summary>
        /// Returns the status and paying branch, or null when nothing matches; pagado is true only
        /// for Pagada, so a PagadaCobranza record reads as not paid, and sucursalPago is the
        /// column's raw text, empty for NULL.
        /// </summary>
        public InformacionPagoDTO obtenerInformacionPago(long idRemision, long idSucursal, TipoConexion tipoConexion) {
            InformacionPagoDTO informacionPago = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemision", idRemision));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            DataTable dataTable = ExecuteReaderParameters(new ConsultaRemision().obtenerInformacionPago(idSucursal).ToString(), tipoConexion);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                informacionPago = new InformacionPagoDTO();
                informacionPago.estatus = (EstatusVentas)int.Parse(dataTable.Rows[0]["estatus"].ToString());
                informacionPago.pagado = informacionPago.estatus==EstatusVentas.Pagada;
                informacionPago.sucursalPago = dataTable.Rows[0]["sucursalPago"].ToString();
            }
            return informacionPago;
        }

        /// <summary>
        /// Lists a client's quotations through the ConsultaRemision query. Any exception is
        /// swallowed: thrown before rows are read it yields null, the same as when nothing matches,
        /// and thrown while reading it returns the entries added so far.
        /// </summary>
        public List<CotizacionesVigentesDTO> buscarCotizacionesVigentes(long idCliente, TipoConexion tipoConexion) {
            List<CotizacionesVigentesDTO> listaCotizaciones = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCliente", idCliente));
            try
            {
                DataTable dataTable = ExecuteReaderParameters(new ConsultaRemision().buscarCotizacionesVigentes().ToString(), tipoConexion);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    listaCotizaciones = new List<CotizacionesVigentesDTO>();
                    foreach (DataRow row in dataTable.Rows)
                    {
                        listaCotizaciones.Add(new CotizacionesVigentesDTO()
                        {
                            numeroCotizacion = int.Parse(row["numeroCotizacion"].ToString()),
                            fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                            atiende = row["atiende"].ToString(),
                            dias = int.Parse(row["dias"].ToString())
                        });
                    }
                }
            }
            catch { 
            }
            return listaCotizaciones;
        }

        /// <summary>
        /// Sets the paid flag of one trip to 1 or 0: viajePagado in ENVIO on Externa, or pagado in
        /// FLUJO_REMISION on Local for a Remision. Returns the affected count.
        /// </summary>
        public int pagarNoPagarViaje(long idRemisionTraspaso,int numeroViaje, TipoElemento tipoElemento, bool pagado, TipoConexion tipoConexion) {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRemisionTraspaso", idRemisionTraspaso));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));
            parameters.Add(new MySqlParameter("@pagado", pagado ? 1 : 0));
            actualizarPagadoNoPagado = new StringBuilder("");
            if (tipoConexion == TipoConexion.Externa)
            {
                actualizarPagadoNoPagado.Append(string.Format("update {0} set viajePagado=@pagado where idRemision=@idRemisionTraspaso and numeroViaje=@numeroViaje", Tablas.ENVIO));
            }
            else
            {
                if (tipoElemento == TipoElemento.Remision)
                {
                    actualizarPagadoNoPagado.Append(string.Format("update {0} set pagado=@pagado where idRemision=@idRemisionTraspaso and numeroViaje=@numeroViaje", Tablas.FLUJO_REMISION));
                }
            }
                      
            return ExecuteNonQuery(actualizarPagadoNoPagado.ToString(),tipoConexion);
        }

        /// <summary>
        /// Records which user holds one trip by writing usuarioAsignado in the same tables
        /// pagarNoPagarViaje chooses, reusing the actualizarPagadoNoPagado field for its statement.
        /// </summary>
        public int asignarElemento(TipoElemento tipoElemento, long idElemento,int numeroViaje,string usuario, TipoConexion tipoConexion) {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idElemento",idElemento));
            parameters.Add(new MySqlParameter("@numeroViaje",numeroViaje));
            parameters.Add(new MySqlParameter("@usuarioAsignado",usuario));
            actualizarPagadoNoPagado = new StringBuilder("");
            if (tipoConexion == TipoConexion.Externa)
            {
                actualizarPagadoNoPagado.Append(string.Format("update {0} set usuarioAsignado=@usuarioAsignado where idRemision=@idElemento and numeroViaje=@numeroViaje", Tablas.ENVIO));
            }
            else
            {
                if (tipoElemento == TipoElemento.Remision)
                {
                    actualizarPagadoNoPagado.Append(string.Format("update {0} set usuarioAsignado=@usuarioAsignado where idRemision=@idElemento and numeroViaje=@numeroViaje", Tablas.FLUJO_REMISION));
                }
            }
            return ExecuteNonQuery(actualizarPagadoNoPagado.ToString(), tipoConexion);
        }

        /// <summary>
        /// Returns the user assigned to a trip, looking only at rows whose estatus is outside the
        /// listed set; null means no such row, while an empty string means a row whose
        /// usuarioAsignado is NULL, since DBNull becomes an empty string.
        /// </summary>
        public string validarAsignacion(TipoElemento tipoElemento, long idElemento, int numeroViaje, TipoConexion tipoConexion) {
            string usuarioAsignado=null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            parameters.Add(new MySqlParameter("@numeroViaje", numeroViaje));
            selectUsuarioAsignado = new StringBuilder("");
            if (tipoConexion == TipoConexion.Externa)
            {
                selectUsuarioAsignado.Append(string.Format("select usuarioAsignado from {0} where idRemision=@idElemento and numeroViaje=@numeroViaje and estatus not  in (5,6,7,8,9,10,11,12,13,14)",
                    Tablas.ENVIO));
            }
            else
            {
                if (tipoElemento == TipoElemento.Remision)
                {
                    selectUsuarioAsignado.Append(string.Format("select usuarioAsignado from {0} where idRemision=@idElemento and numeroViaje=@numeroViaje and estatus not  in (5,6,7,8,9,10,11,12,13,14)",
                        Tablas.FLUJO_REMISION));

                }
            }

            DataTable dataTableUsuarioAsignado = ExecuteReaderParameters(selectUsuarioAsignado.ToString(), tipoConexion);
            if (dataTableUsuarioAsignado != null && dataTableUsuarioAsignado.Rows.Count > 0) {
                usuarioAsignado = dataTableUsuarioAsignado.Rows[0]["usuarioAsignado"].ToString();
            }
            return usuarioAsignado;
            
        }

        /// <summary>
        /// Lists the trips assigned to a user from the Local database as simple cards, with Estatus
        /// shown as the FlujoPedido member name rather than its number; an empty list comes back
        /// when there are none.
        /// </summary>
        public List<CardControlSimple> asignacionesUsuario(string usuario) {
            List<CardControlSimple> listaAsignados = new List<CardControlSimple>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@usuario",usuario));
            DataTable dataTablaAsignaciones = ExecuteReaderParameters(new ConsultaRemision().asignacionesUsuario(false).ToString(), TipoConexion.Local);
            if (dataTablaAsignaciones != null && dataTablaAsignaciones.Rows.Count > 0)
            {
                foreach (DataRow row in dataTablaAsignaciones.Rows)
                {
                    listaAsignados.Add(new CardControlSimple()
                    {
                        Consecutivo=row["Consecutivo"].ToString(),
                        Estatus = ((FlujoPedido)int.Parse(row["Estatus"].ToString())).ToString(),
                        Chofer=row["Chofer"].ToString(),
                        Fecha=Convert.ToDateTime(row["Fecha"].ToString())
                    });
                }
            }
            return listaAsignados;
        }
    }
}
