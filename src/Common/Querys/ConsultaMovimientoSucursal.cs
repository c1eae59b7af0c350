/*
 * Builds SQL text for moving data between a branch and the central database. It covers the log of
 * executed movements, remissions and transfers with their first-trip flow status, inventory and
 * prices, open shipments and workshop orders. Several methods write caller-built values straight
 * into the text: filters, value tuples, id lists and the flow table name. Callers must therefore
 * pass those already formatted as SQL. validarEjecucionExistente lets a caller check whether a
 * movement id is already logged before inserting it.
 */
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Text;

namespace Common.Querys
{
    public class ConsultaMovimientoSucursal
    {
        // bitácora de los movimientos (migraciones y descargas) ejecutados entre sucursal y central, sin constante en Tablas
        private const string MOVIMIENTO_SUCURSAL = "movimiento_sucursal";

        #region Movimientos
        /// <summary>
        /// Every column is bound, including idMovimientoSucursal and fechaCreacion, so both the id
        /// and the time come from the caller.
        /// </summary>
        public StringBuilder insertarMovimiento()
        {
            return new StringBuilder(string.Format("insert into {0} (idMovimientoSucursal,modoMovimiento,identificador,idSucursal,fecha,registros,usuarioCreacion,fechaCreacion) " +
                "values (@idMovimientoSucursal,@modoMovimiento,@identificador,@idSucursal,@fecha,@registros,@usuarioCreacion,@fechaCreacion)", MOVIMIENTO_SUCURSAL));
        }

        public StringBuilder listaMovimientos()
        {
            // Lists the log of one mode and identifier in execution order. idMovimientoSucursal
            // breaks ties between rows with the same fechaCreacion.
            return new StringBuilder(string.Format("select idMovimientoSucursal,modoMovimiento,identificador,idSucursal,fecha,registros,usuarioCreacion,fechaCreacion from {0} " +
                "where modoMovimiento=@modoMovimiento and identificador=@identificador order by fechaCreacion,idMovimientoSucursal", MOVIMIENTO_SUCURSAL));
        }

        public StringBuilder validarEjecucionExistente()
        {
            // A non-empty result means that movement id is already in the log.
            return new StringBuilder(string.Format("select idMovimientoSucursal from {0} where idMovimientoSucursal=@idMovimientoSucursal", MOVIMIENTO_SUCURSAL));
        }
        #endregion

        #region Remisiones
        public StringBuilder remisiones(string filtro, string tablaFlujo)
        {
            // Only the trip 1 flow row is joined, so each remission appears once; without that
            // row, estatusFlujo is the Desconocido code. Remissions with consecutivo 0 or less are
            // left out. filtro is written after "and", so it must be a complete SQL condition.
            return new StringBuilder(string.Format("select A.idRemision,A.consecutivo,A.idSucursal,A.idCliente,A.fechaCreacion,A.total,A.estatus,ifnull(B.estatus,{3}) as estatusFlujo " +
                "from {0} A left join {1} B on (A.idRemision=B.idRemision and B.numeroViaje=1) where A.consecutivo>0 and {2} order by A.idSucursal,A.consecutivo",
                Tablas.REMISION, tablaFlujo, filtro, (int)FlujoPedido.Desconocido));
        }

        public StringBuilder registrarRemisiones(IEnumerable<string> valores, bool actualizar)
        {
            // valores are ready-made tuples for the seven listed columns, joined with commas. With
            // actualizar false the insert uses ignore, so rows whose key already exists are
            // skipped. With true, existing rows take the new estatus and total and keep their
            // other columns.
            return new StringBuilder(string.Format("insert {2}into {0} (idRemision,consecutivo,idSucursal,idCliente,fechaCreacion,total,estatus) values {1}{3}",
                Tablas.REMISION, string.Join(",", valores), actualizar ? "" : "ignore ", actualizar ? " on duplicate key update estatus=values(estatus),total=values(total)" : ""));
        }

        public StringBuilder remisionesExistentes(IEnumerable<long> idsRemision)
        {
            // Ids are written as a comma list, and only those already stored for @idSucursal come
            // back.
            return new StringBuilder(string.Format("select idRemision from {0} where idSucursal=@idSucursal and idRemision in ({1})", Tablas.REMISION, string.Join(",", idsRemision)));
        }

        public StringBuilder insertarFlujosLectura(string tablaFlujo, string columnaId, IEnumerable<string> valores)
        {
            // Each tuple carries the id, the trip number and the status; on a duplicate key only
            // estatus is replaced.
            return new StringBuilder(string.Format("insert into {0} ({1},numeroViaje,estatus) values {2} on duplicate key update estatus=values(estatus)",
                tablaFlujo, columnaId, string.Join(",", valores)));
        }
        #endregion

        #region Traspasos
        public StringBuilder traspasos(int consecutivo)
        {
            // Compares whole days, so any time of day on @fecha matches, and a consecutivo above 0
            // narrows the list to that transfer. Only trip 1's flow status is joined, and
            // Desconocido is returned when it is missing.
            return new StringBuilder(string.Format("select A.idTraspaso,A.consecutivo,A.idSucursalOrigen,A.idSucursalDestino,A.fechaCreacion,A.total,A.estatus,ifnull(B.estatus,{2}) as estatusFlujo " +
                "from {0} A left join {1} B on (A.idTraspaso=B.idTraspaso and B.numeroViaje=1) where date(A.fechaCreacion)=date(@fecha){3} order by A.consecutivo",
                Tablas.TRASPASO, Tablas.FLUJO_TRASPASO, (int)FlujoPedido.Desconocido, consecutivo > 0 ? " and A.consecutivo=@consecutivo" : ""));
        }
        #endregion

        #region Inventario
        public StringBuilder inventarioSucursal(bool mostrarPrecioSucursal)
        {
            // Every active product appears, with existence 0 when the branch has no row. With
            // mostrarPrecioSucursal the branch price is used unless it is null or 0, in which case
            // the general price returns; for example, branch 0 and general 15.50 give 15.50.
            return new StringBuilder(string.Format("select A.idProducto,A.codigoInterno,A.descripcion,ifnull(B.existencia,0) as existencia,{2} as precio " +
                "from {0} A left join {1} B on (A.idProducto=B.idProducto and B.idSucursal=@idSucursal) where A.estatus=1 order by A.descripcion",
                Tablas.PRODUCTO, Tablas.PRODUCTO_SUCURSAL, mostrarPrecioSucursal ? "ifnull(nullif(B.precioVenta,0),A.precioVenta)" : "A.precioVenta"));
        }

        public StringBuilder actualizarExistencia()
        {
            // Copies existencia from the product table onto each of the branch's product rows and
            // stamps fechaModificacion with now(). Products without a branch row get no row.
            return new StringBuilder(string.Format("update {0} A inner join {1} B on (A.idProducto=B.idProducto) set A.existencia=B.existencia,A.fechaModificacion=now() where A.idSucursal=@idSucursal",
                Tablas.PRODUCTO_SUCURSAL, Tablas.PRODUCTO));
        }

        public StringBuilder preciosSucursal()
        {
            // Lists only products whose branch price is above 0, next to the general price.
            return new StringBuilder(string.Format("select A.idProducto,A.codigoInterno,A.descripcion,A.precioVenta,B.precioVenta as precioSucursal " +
                "from {0} A inner join {1} B on (A.idProducto=B.idProducto) where B.idSucursal=@idSucursal and B.precioVenta>0 order by A.descripcion",
                Tablas.PRODUCTO, Tablas.PRODUCTO_SUCURSAL));
        }
        #endregion

        #region Envios
        public StringBuilder enviosSucursal()
        {
            // Open shipments only: the ENTREGADO and CANCELADO codes are excluded, so finished
            // shipments drop out of the list.
            return new StringBuilder(string.Format("select idEnvio,idRemision,consecutivo,numeroViaje,estatus from {0} where idSucursalOrigen=@idSucursal and estatus not in ({1},{2}) order by consecutivo,numeroViaje",
                Tablas.ENVIO, (int)FlujoPedido.ENTREGADO, (int)FlujoPedido.CANCELADO));
        }

        public StringBuilder estatusEnvios(IEnumerable<long> idsEnvio)
        {
            // Filters by origin branch as well as by id, so ids belonging to another branch return
            // nothing.
            return new StringBuilder(string.Format("select idEnvio,estatus from {0} where idSucursalOrigen=@idSucursal and idEnvio in ({1})", Tablas.ENVIO, string.Join(",", idsEnvio)));
        }
        #endregion

        #region OT
        public StringBuilder validarOT()
        {
            // Counts orders in the Reportado, Revisado or EnTaller states. The table name
            // orden_taller is written directly into the text.
            return new StringBuilder(string.Format("select idOrdenTaller,consecutivo,idCamion,fechaOrden,tipoOrden,estatus from orden_taller where idSucursal=@idSucursal and estatus in ({0},{1},{2}) order by consecutivo",
                (int)EstatusOrdenTaller.Reportado, (int)EstatusOrdenTaller.Revisado, (int)EstatusOrdenTaller.EnTaller));
        }
        #endregion
    }
}
