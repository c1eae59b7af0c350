/*
 * Builds MySQL text for transfers between branches, for both product transfers and uniform
 * transfers, and for the per-trip flow rows that track their delivery. Table names are filled in
 * from Tablas, and values stay as named parameters that the caller binds. Some arguments choose
 * which lookup filter or which sort order is used. The flow methods share whereFlujo, so one flow
 * table serves both kinds of transfer. replicarFlujo reads trip 1, so that row must already exist
 * before other trips can be copied from it.
 */
using Common.Objetos;
using Common.ValueObjects;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de los traspasos entre sucursales (de productos y de uniformes) y de su flujo
    /// </summary>
    public class ConsultaTraspaso
    {
        // El flujo de los traspasos de uniformes vive en la misma tabla: su repositorio nombra el id @idTraspasoUniforme
        private const string whereFlujo = " where idTraspaso=ifnull(@idTraspaso,@idTraspasoUniforme)";

        /// <summary>
        /// Traspaso de la sucursal y el tipo dados, por su id, por su número de orden o por su consecutivo
        /// </summary>
        public StringBuilder buscarTraspaso(long idTraspaso, int numeroOrden)
        {
            // Every lookup is limited to the origin branch and to @tipo. The statement appended
            // next adds exactly one key filter.
            var consulta = new StringBuilder(string.Format("select idTraspaso,consecutivo,numeroOrden,idSucursalOrigen,idSucursalDestino,estatus,descuento,monto,iva,total,impreso,numeroImpresion,motivoCancelacion,usuarioCreacion,fechaCreacion,usuarioCancelacion,fechaCancelacion,usuarioModificacion,fechaModificacion,chofer,idCamion,fechaEntrega,atendio,tipo " +
                "from {0} where idSucursalOrigen=@idSucursalOrigen and tipo=@tipo", Tablas.TRASPASO));
            // A positive id wins over the order number, which in turn wins over the consecutive.
            // For example, idTraspaso=0 and numeroOrden=15 give " and numeroOrden=@numeroOrden".
            // Only the chosen key parameter appears in the text.
            consulta.Append(idTraspaso > 0 ? " and idTraspaso=@idTraspaso" : numeroOrden > 0 ? " and numeroOrden=@numeroOrden" : " and consecutivo=@consecutivo");
            return consulta;
        }

        public StringBuilder buscarProductosTraspaso(bool vieneDeTablero)
        {
            // The inner join drops detail lines whose product is missing from the product table.
            // Board callers get the lines sorted by product description, and everyone else gets
            // them sorted by detail id.
            return new StringBuilder(string.Format("select A.idProductoTraspaso,A.idTraspaso,A.idProducto,A.cantidad,A.precio,A.importe,A.iva,A.subtotal,A.descuento,A.total,B.descripcion,B.codigoInterno,B.productoReferencia,B.cantidadVenta,B.peso " +
                "from {0} A inner join {1} B on (A.idProducto=B.idProducto) where A.idTraspaso=@idTraspaso order by {2}", Tablas.PRODUCTO_TRASPASO, Tablas.PRODUCTO, vieneDeTablero ? "B.descripcion" : "A.idProductoTraspaso"));
        }

        /// <summary>
        /// Número de viajes del traspaso y cuántos de ellos se entregaron
        /// </summary>
        public StringBuilder buscarNumeroFlujosTraspasoNew(string tablaFlujo)
        {
            // In MySQL each comparison counts as 1 when true, so the sum counts delivered trips;
            // ifnull turns the null sum of zero rows into 0. For example, three trips with two
            // delivered give 3 and 2.
            return new StringBuilder(string.Format("select count(*) as numeroDeViajes, ifnull(sum(estatus={1}),0) as cuantosEntregados from {0} where idTraspaso=@idTraspaso", tablaFlujo, (int)FlujoPedido.ENTREGADO));
        }

        /// <summary>
        /// Copia el flujo del primer viaje como el viaje número numeroViaje
        /// </summary>
        public StringBuilder replicarFlujo(int numeroViaje)
        {
            // The insert-select copies trip 1's status and early-stage data under the new trip
            // number, with @esFaltante bound by the caller. Columns that are not listed take their
            // defaults, and if trip 1 is missing nothing is inserted.
            return new StringBuilder(string.Format("insert into {0} (idTraspaso,numeroViaje,esFaltante,estatus,fechaGuardado,fechaImpreso,impresora,fechaProceso,areaAsignada) " +
                "select idTraspaso,{1},@esFaltante,estatus,fechaGuardado,fechaImpreso,impresora,fechaProceso,areaAsignada from {0}{2} and numeroViaje=1", Tablas.FLUJO_TRASPASO, numeroViaje, whereFlujo));
        }

        /// <summary>
        /// Pone el flujo en el estatus dado con los datos de ese paso; sin @numeroViaje, en todos sus viajes
        /// </summary>
        public StringBuilder updateFlujoTraspaso(FlujoPedido estatus)
        {
            var consulta = new StringBuilder(string.Format("update {0} set estatus={1}", Tablas.FLUJO_TRASPASO, (int)estatus));
            // Each status writes the columns of its own step, and any status that is not listed
            // changes only estatus.
            switch (estatus)
            {
                case FlujoPedido.GENERADO:
                    consulta.Append(",fechaImpreso=@fechaImpreso,impresora=@impresora");
                    break;
                case FlujoPedido.PROCESO:
                    // A null @areaAsignada keeps the area that is already assigned.
                    consulta.Append(",fechaProceso=@fechaProceso,areaAsignada=ifnull(@areaAsignada,areaAsignada)");
                    break;
                case FlujoPedido.CARGANDO:
                    consulta.Append(",fechaCargando=@fechaCargando");
                    break;
                case FlujoPedido.EN_RUTA:
                    consulta.Append(",fechaRuta=@fechaRuta,chofer=@chofer,checador=@checador,idCamion=@idCamion,observacionSalida=@observacionSalida,costoViaje=@costoViaje");
                    break;
                case FlujoPedido.ENTREGADO:
                    consulta.Append(",fechaEntregado=@fechaEntregado,observacionEntrega=@observacionEntrega");
                    break;
                case FlujoPedido.CANCELADO:
                    consulta.Append(",fechaCancelado=@fechaCancelado,motivoCancelacion=@motivoCancelacion,usuarioCancelado=@usuarioCancelado");
                    break;
                case FlujoPedido.CLIENTE_LLEVA:
                    consulta.Append(",fechaClienteLleva=@fechaClienteLleva");
                    break;
                case FlujoPedido.NO_ENTREGADO:
                    consulta.Append(",fechaNoEntregado=@fechaNoEntregado,usuarioNoEntregado=@usuarioNoEntregado,observacionNoEntregado=@observacionNoEntregado");
                    break;
            }
            // A null @numeroViaje makes the filter compare numeroViaje with itself, so every trip
            // of the transfer with a non-null trip number is updated.
            consulta.Append(whereFlujo + " and numeroViaje=ifnull(@numeroViaje,numeroViaje)");
            return consulta;
        }

        /// <summary>
        /// Traspaso de uniformes de la sucursal, por su id o por su consecutivo
        /// </summary>
        public StringBuilder buscarTraspasoUniforme(long idTraspasoUniforme)
        {
            var consulta = new StringBuilder(string.Format("select idTraspasoUniforme,consecutivo,numeroOrden,idSucursalOrigen,idSucursalDestino,estatus,descuento,monto,iva,total,impreso,numeroImpresion,motivoCancelacion,usuarioCreacion,fechaCreacion,usuarioCancelacion,fechaCancelacion,usuarioModificacion,fechaModificacion,chofer,idCamion,fechaEntrega,atendio " +
                "from {0} where idSucursalOrigen=@idSucursalOrigen", Tablas.TRASPASO_UNIFORME));
            // Same precedence as buscarTraspaso: a positive id wins, otherwise the consecutive is
            // used. There is no tipo filter here.
            consulta.Append(idTraspasoUniforme > 0 ? " and idTraspasoUniforme=@idTraspasoUniforme" : " and consecutivo=@consecutivo");
            return consulta;
        }

        public StringBuilder buscarProductosTraspasoUniforme(bool vieneDeTablero)
        {
            // The left join with ifnull defaults keeps uniforms that have no linked product, and
            // their reference, sale quantity and weight come back as 0.
            return new StringBuilder(string.Format("select A.idUniformeTraspaso,A.idTraspasoUniforme,A.idUniforme,A.cantidad,A.precio,A.importe,A.iva,A.subtotal,A.descuento,A.total,B.descripcion,B.codigo," +
                "ifnull(C.productoReferencia,0) as productoReferencia,ifnull(C.cantidadVenta,0) as cantidadVenta,ifnull(C.peso,0) as peso " +
                "from {0} A inner join {1} B on (A.idUniforme=B.idUniforme) left join {2} C on (B.idProducto=C.idProducto) where A.idTraspasoUniforme=@idTraspasoUniforme order by {3}",
                Tablas.UNIFORME_TRASPASO, Tablas.UNIFORME, Tablas.PRODUCTO, vieneDeTablero ? "B.descripcion" : "A.idUniformeTraspaso"));
        }
    }
}
