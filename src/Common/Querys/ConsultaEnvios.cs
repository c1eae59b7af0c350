/*
 * Builds SQL text for shipments between branches. It finds the existing shipment of a remission,
 * reads a shipment and its products, lists sent and received orders, lists collect shipments, and
 * copies a shipment for further trips. Status and type codes come from the FlujoPedido and
 * TipoEnvio enums, cast to int and written into the text; other values are bound through @
 * parameters. obtenerPedidosEnviados and obtenerPedidosRecibidos share the private pedidos builder
 * and differ only in which branch column filters and which branch is shown.
 */
using Common.Objetos;
using Common.ValueObjects;
using System.Text;

namespace Common.Querys
{
    public class ConsultaEnvios
    {
        /// <summary>
        /// Maps each status code from 0 to 8 to the date column set when that status was reached;
        /// for example, estatus 5 gives fechaEntregado. Any other code falls back to
        /// fechaModificacion. Relies on the alias A for the shipment table.
        /// </summary>
        private const string fechaEstatus = "case A.estatus when 0 then A.fechaCreacion when 1 then A.fechaImpreso when 2 then A.fechaProceso when 3 then A.fechaCargado when 4 then A.fechaEnRuta " +
            "when 5 then A.fechaEntregado when 6 then A.fechaCancelacion when 7 then A.fechaBloqueo when 8 then A.fechaClienteLleva else A.fechaModificacion end";

        public StringBuilder buscarEnvioExistente()
        {
            // pagado is the text 'True' or 'False', and is 'False' when no remission row matches.
            // Rows are ordered by trip and type, so a remission with several trips gives one row
            // per trip.
            return new StringBuilder(string.Format("select A.idEnvio,A.estatus,if(B.pagado=1,'True','False') as pagado,A.idSucursalDestino,ifnull(B.sucursalPago,'') as idSucursalPago,A.tipo,A.idRemision,A.numeroViaje," +
                "A.viajeCompleto,A.viajePagado,{2} as fechaEstatus,A.esFaltante,A.abonoOriginal,A.faltanteOriginal,A.montoOriginal from {0} A left join {1} B on (A.idRemision=B.idRemision) " +
                "where A.idRemision=@idRemision and A.consecutivo=@consecutivo and A.idSucursalOrigen=@idSucursalOrigen order by A.numeroViaje,A.tipo", Tablas.ENVIO, Tablas.REMISION, fechaEstatus));
        }

        public StringBuilder obtenerInformacionEnvio()
        {
            // Returns every shipment column through A.*, plus the origin branch description, which
            // is empty when the branch is not found.
            return new StringBuilder(string.Format("select A.*,ifnull(B.descripcion,'') as descripcion from {0} A left join {1} B on (A.idSucursalOrigen=B.idSucursal) where A.idEnvio=@idEnvio",
                Tablas.ENVIO, Tablas.SUCURSAL));
        }

        public StringBuilder buscarProductosEnvio(bool vieneDeVentana, int numeroDeViajes)
        {
            // nullif turns an empty line description into null, so ifnull falls back to the
            // catalogue description; descripcionAlternativa keeps the line's own text, empty when
            // it is null. When vieneDeVentana is false, lines with cantidadEnviar 0 or less are
            // left out.
            return new StringBuilder(string.Format("select A.idProductoEnvio,A.idEnvio,A.idProducto,A.cantidadEnviar,A.precio,A.importe,A.iva,A.subtotal,A.descuento,A.total,A.atipica,A.consecutivoPromocion," +
                "A.idIncidenciaCliente,A.precioCompra,A.idProductoPromocion,ifnull(A.descripcion,'') as descripcionAlternativa,ifnull(nullif(A.descripcion,''),B.descripcion) as descripcion,B.codigoInterno,B.productoReferencia,B.cantidadVenta,B.peso " +
                "from {0} A inner join {1} B on (A.idProducto=B.idProducto) where A.idEnvio=@idEnvio{2} order by A.idProductoEnvio",
                Tablas.PRODUCTO_ENVIO, Tablas.PRODUCTO, vieneDeVentana ? "" : " and A.cantidadEnviar>0"));
        }

        public StringBuilder buscarRemisionEnvio()
        {
            return new StringBuilder(string.Format("select * from {0} where idRemision=@idRemision and consecutivo=@consecutivo", Tablas.REMISION));
        }

        public StringBuilder obtenerPedidosEnviados(bool buscarCancelados, int consecutivo)
        {
            // Sent orders filter by the origin branch and show the destination branch's name.
            return pedidos("A.idSucursalOrigen=@idSucursalOrigen", "A.idSucursalDestino", buscarCancelados, consecutivo);
        }

        public StringBuilder obtenerPedidosRecibidos(int consecutivo)
        {
            // Received orders filter by destination, show the origin branch and always leave out
            // cancelled ones.
            return pedidos("A.idSucursalDestino=@idSucursalDestino", "A.idSucursalOrigen", false, consecutivo);
        }

        private StringBuilder pedidos(string filtroSucursal, string otraSucursal, bool buscarCancelados, int consecutivo)
        {
            // Placeholder {4} compares against the CANCELADO code: '=' lists only cancelled orders
            // and '<>' excludes them. tipoCadena labels FRENTE and COBRO, and every other type as
            // SUCURSAL. A consecutivo above 0 filters by that one number and ignores the dates.
            // Otherwise @fechaInicio and @fechaFin bound the creation date as whole days.
            return new StringBuilder(string.Format("select A.idEnvio,A.consecutivo,ifnull(B.descripcion,'') as descripcion,A.estatus,A.idRemision,A.fechaCancelacion,A.usuarioCancelacion,A.motivoCancelacion," +
                "A.fechaCreacion,A.fechaEntrega,A.fechaPago,A.total,A.abono,A.restante,A.modoEnvio,case A.tipo when {5} then 'FRENTE' when {6} then 'COBRO' else 'SUCURSAL' end as tipoCadena," +
                "ifnull(C.descripcion,'') as origen,A.comentarios,{2} as idSucursal,A.tipo,A.numeroViaje,A.viajeCompleto,A.viajePagado " +
                "from {0} A left join {1} B on ({2}=B.idSucursal) left join {1} C on (A.idSucursalOrigen=C.idSucursal) where {3} and A.estatus{4}{7} order by A.fechaCreacion,A.numeroViaje",
                Tablas.ENVIO, Tablas.SUCURSAL, otraSucursal, filtroSucursal, (buscarCancelados ? "=" : "<>") + (int)FlujoPedido.CANCELADO, (int)TipoEnvio.FRENTE, (int)TipoEnvio.COBRO,
                consecutivo > 0 ? " and A.consecutivo=@consecutivo" : " and date(A.fechaCreacion) between @fechaInicio and @fechaFin"));
        }

        public StringBuilder buscarEnviosCobro()
        {
            // Lists only COBRO shipments arriving at the branch, comparing the date part of
            // fechaCreacion. The branch parameter is named @idSucusal, so that exact name must be
            // bound.
            return new StringBuilder(string.Format("select idEnvio,idRemision,consecutivo,idSucursalOrigen,fechaEntrega,total,abono,restante,estatus,fechaPago,usuarioPago from {0} " +
                "where tipo={1} and idSucursalDestino=@idSucusal and date(fechaCreacion) between @fechaInicio and @fechaFin order by fechaCreacion,numeroViaje", Tablas.ENVIO, (int)TipoEnvio.COBRO));
        }

        public StringBuilder replicarFlujo(int numeroViaje, long idEnvioReplica)
        {
            // Columns copied unchanged from the source shipment. idEnvio, numeroViaje, esFaltante
            // and viajesMultiples are set separately.
            string columnas = "idRemision,consecutivo,fechaEntrega,idSucursalOrigen,tipo,modoEnvio,total,abono,restante,montosCeros,idSucursalDestino,envia,comentarios,estatus,numeroImpresion," +
                "usuarioCreacion,fechaCreacion,abonoOriginal,faltanteOriginal,montoOriginal";
            // Copies the source row under idEnvioReplica with the given trip number and sets
            // viajesMultiples to 1. Because the trip number is a literal, the condition on
            // @numeroViajes decides whether anything is inserted. Example: trip 3 with
            // @numeroViajes 2 inserts nothing, and with 4 it inserts one row.
            return new StringBuilder(string.Format("insert into {0} (idEnvio,{1},numeroViaje,esFaltante,viajesMultiples) select {2},{1},{3},@esFaltante,1 from {0} " +
                "where idEnvio=@idEnvio and idRemision=@idRemision and {3}<=@numeroViajes", Tablas.ENVIO, columnas, idEnvioReplica, numeroViaje));
        }
    }
}
