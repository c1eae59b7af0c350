/*
 * Builds the selects over credit movements, one for the movement screen and one for a report. Both
 * left-join the branch table for names and leave the @ placeholders for the caller to bind.
 */
using Common.Objetos;
using System;
using System.Text;

namespace Common.Querys
{
    public class ConsultaCredito
    {
        public StringBuilder movimientoCredito(bool porId, DateTime fechaInicio)
        {
            string condicion = porId ? "A.idMovimientoCredito=@idMovimientoCredito" : "A.idCredito=@idCredito and A.fechaCreacion>=@fechaInicio";
            return new StringBuilder(string.Format("select A.idMovimientoCredito, A.idCredito, A.tipo, A.origen, A.fechaOrigen, A.idSucursal, A.folio, A.comentarios, A.montoInicial, A.monto, A.montoFinal, " +
                "A.fechaCreacion, A.usuarioCreacion, A.procesado, A.procesado as seleccionado, A.idRemision, A.referencia, ifnull(B.descripcion,'') as sucursalStr, ifnull(C.descripcion,'') as sucursalProcesoStr, " +
                "A.idSucursalPago, A.fechaProceso " +
                "from {0} A left join {1} B on (A.idSucursal=B.idSucursal) left join {1} C on (A.idSucursalPago=C.idSucursal) where {2} order by A.idMovimientoCredito desc",
                Tablas.MOVIMIENTOS_CREDITO, Tablas.SUCURSAL, condicion));
        }

        /// <summary>
        /// Movimientos del crédito @idCredito desde @fechaInicio, con el saldo antes y después de cada uno
        /// </summary>
        public StringBuilder movimientoCreditoReporte()
        {
            // Rows are ordered by creation time ascending, with ties broken by movement id.
            return new StringBuilder(string.Format("select A.fechaCreacion, A.tipo, A.origen, A.folio, ifnull(B.descripcion,'') as sucursal, A.comentarios, A.montoInicial, A.monto, A.montoFinal, A.usuarioCreacion " +
                "from {0} A left join {1} B on (A.idSucursal=B.idSucursal) where A.idCredito=@idCredito and A.fechaCreacion>=@fechaInicio order by A.fechaCreacion, A.idMovimientoCredito",
                Tablas.MOVIMIENTOS_CREDITO, Tablas.SUCURSAL));
        }
    }
}
