/*
 * Builds SQL for employee consumptions, their payment movements and their products, returning
 * StringBuilder text with @ placeholders that the caller binds. Inserts and the full update expect
 * the caller to supply ids and audit values. update and listadoConsumos grow their text with
 * Append according to their flags. productosConsumo takes item data from a different table for one
 * concept code. Movement inserts take their column and parameter lists from one constant, so the
 * two lists stay aligned.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de los consumos de los empleados (descuentos por nómina), sus movimientos y sus productos
    /// </summary>
    public class ConsultaConsumo
    {
        /// <summary>
        /// Name of the concept table, left-joined in listadoConsumos for the concept description.
        /// </summary>
        private const string CONCEPTO_NOMINA = "concepto_nomina";
        /// <summary>
        /// Used by insertarMovimientoConsumo for both the column names and, with @ prefixes, the
        /// parameter names. A column added here appears on both sides and needs a bound value.
        /// </summary>
        private const string camposMovimiento = "idMovimientoConsumo,idConsumo,montoInicial,montoCobrar,montoFinal,periodoInicial,periodoFinal,fechaInicial,fechaFinal,descripcion,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion";

        /// <summary>
        /// Sets every column, including consecutivo, montoRestante, periodoActual and
        /// codigoConcepto, which update never changes. Their initial values are fixed here.
        /// </summary>
        public StringBuilder insertar()
        {
            return new StringBuilder(string.Format("insert into {0} (idConsumo,consecutivo,idEmpleado,codigoConcepto,fechaConsumo,fechaInicio,fechaFin,monto,montoDescuento,montoRestante,tipoDescuento,periodoSemanas,periodoActual,idSucursal,autoriza,comentarios,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,idEntidad,usuarioCorte) " +
                "values (@idConsumo,@consecutivo,@idEmpleado,@codigoConcepto,@fechaConsumo,@fechaInicio,@fechaFin,@monto,@montoDescuento,@montoRestante,@tipoDescuento,@periodoSemanas,@periodoActual,@idSucursal,@autoriza,@comentarios,@estatus,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion,@idEntidad,@usuarioCorte)", Tablas.CONSUMO));
        }

        /// <summary>
        /// Actualiza el consumo: solo su estatus, o todos sus datos
        /// </summary>
        public StringBuilder update(EstatusPrestamo estatus, bool soloActualizarEstatus)
        {
            // Status and audit columns are always set, and the remaining fields only when the
            // whole record is edited.
            var consulta = new StringBuilder(string.Format("update {0} set estatus=@estatus,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion", Tablas.CONSUMO));
            if (!soloActualizarEstatus)
            {
                // The leading comma continues the base set list. The remaining balance and current
                // period are not included, so an edit does not reset them.
                consulta.Append(",idEmpleado=@idEmpleado,fechaConsumo=@fechaConsumo,fechaInicio=@fechaInicio,fechaFin=@fechaFin,monto=@monto,montoDescuento=@montoDescuento,tipoDescuento=@tipoDescuento,periodoSemanas=@periodoSemanas,autoriza=@autoriza,comentarios=@comentarios");
            }
            // The where clause has to come after the optional columns.
            consulta.Append(" where idConsumo=@idConsumo");
            return consulta;
        }

        /// <summary>
        /// Consumo por su id o su consecutivo, o los del empleado y la sucursal que se indiquen (0: todos) de los conceptos dados;
        /// sin los terminados si no se piden; minimizarInformacion: solo los que tienen un movimiento en la semana de @fechaInicio
        /// </summary>
        public StringBuilder listadoConsumos(long idConsumo, long idEmpleado, long idSucursal, int consecutivo, bool minimizarInformacion, bool mostrarTerminados, List<UsuarioConcepto> conceptos)
        {
            // The base ends in where 1=1 so every later filter can be appended as " and ...". The
            // inner join drops consumptions whose employee row is missing, while concept and
            // branch are left joins.
            var consulta = new StringBuilder(string.Format("select C.idConsumo,C.consecutivo,C.idEmpleado,E.codigo,concat(E.codigo,' - ',ifnull(E.atiende,'')) as empleadoStr,C.codigoConcepto,ifnull(N.descripcion,'') as conceptoStr," +
                "C.fechaConsumo,C.fechaInicio,C.fechaFin,C.monto,C.montoDescuento,C.montoRestante,C.tipoDescuento,C.periodoSemanas,C.periodoActual,C.idSucursal,S.abreviatura,C.autoriza,C.comentarios,C.estatus," +
                "C.usuarioCreacion,C.fechaCreacion,C.fechaModificacion,C.usuarioModificacion,C.idEntidad,C.usuarioCorte " +
                "from {0} C inner join {1} E on (E.idEmpleado=C.idEmpleado) left join {2} N on (N.codigoConcepto=C.codigoConcepto) left join {3} S on (S.idSucursal=C.idSucursal) where 1=1",
                Tablas.CONSUMO, Tablas.EMPLEADO, CONCEPTO_NOMINA, Tablas.SUCURSAL));
            // A positive id returns at once with only that filter, skipping the other filters and
            // the ordering.
            if (idConsumo > 0)
            {
                consulta.Append(" and C.idConsumo=@idConsumo");
                return consulta;
            }
            // The same applies to consecutivo, which is checked only when idConsumo is 0 or less.
            if (consecutivo > 0)
            {
                consulta.Append(" and C.consecutivo=@consecutivo");
                return consulta;
            }
            // From here on, filters accumulate, and a value of 0 or less for employee or branch
            // means no filter on it.
            if (idEmpleado > 0)
            {
                consulta.Append(" and C.idEmpleado=@idEmpleado");
            }
            if (idSucursal > 0)
            {
                consulta.Append(" and C.idSucursal=@idSucursal");
            }
            if (conceptos != null && conceptos.Count > 0)
            {
                // The codes are written in as quoted literals. For example, codes 001 and 014 give
                // in ('001','014'). A null or empty list adds no concept filter.
                consulta.Append(string.Format(" and C.codigoConcepto in ({0})", string.Join(",", conceptos.Select(x => "'" + x.codigoConcepto + "'"))));
            }
            if (minimizarInformacion)
            {
                // Keeps a consumption if any of its movements spans the date of @fechaInicio,
                // comparing dates without the time. @fechaInicio is needed only when this flag is
                // set.
                consulta.Append(string.Format(" and exists (select 1 from {0} M where M.idConsumo=C.idConsumo and date(@fechaInicio) between date(M.fechaInicial) and date(M.fechaFinal))", Tablas.CONSUMO_MOVIMIENTOS));
            }
            if (!mostrarTerminados)
            {
                // The terminated status is written as its integer value, so no parameter is needed
                // for it.
                consulta.Append(string.Format(" and C.estatus<>{0}", (int)EstatusPrestamo.terminado));
            }
            consulta.Append(" order by C.fechaConsumo desc");
            return consulta;
        }

        /// <summary>
        /// Productos del consumo @idConsumo; los del concepto 014 son uniformes, con el producto al que está ligado cada uno
        /// </summary>
        public StringBuilder productosConsumo(string codigoConcepto)
        {
            // For concept 014, A.idProducto is a uniform id. The linked product is a left join, so
            // a uniform without one gives cantidadVenta 0 and an empty product code.
            if ("014".Equals(codigoConcepto))
            {
                return new StringBuilder(string.Format("select A.idProductoConsumo,A.idConsumo,A.idProducto,A.cantidad,A.precio,A.importe,U.codigo as codigoInterno,U.descripcion,U.idProducto as productoReferencia,ifnull(B.cantidadVenta,0) as cantidadVenta,A.codigoConcepto,ifnull(B.codigoInterno,'') as codigoProducto " +
                    "from {0} A inner join {1} U on (U.idUniforme=A.idProducto) left join {2} B on (B.idProducto=U.idProducto) where A.idConsumo=@idConsumo order by A.idProductoConsumo", Tablas.CONSUMO_PRODUCTOS, Tablas.UNIFORME, Tablas.PRODUCTO));
            }
            // Other concepts inner-join the product table, so items whose product is missing are
            // dropped.
            return new StringBuilder(string.Format("select A.idProductoConsumo,A.idConsumo,A.idProducto,A.cantidad,A.precio,A.importe,B.codigoInterno,B.descripcion,B.productoReferencia,B.cantidadVenta,A.codigoConcepto,B.codigoInterno as codigoProducto " +
                "from {0} A inner join {1} B on (B.idProducto=A.idProducto) where A.idConsumo=@idConsumo order by A.idProductoConsumo", Tablas.CONSUMO_PRODUCTOS, Tablas.PRODUCTO));
        }

        public StringBuilder insertarMovimientoConsumo()
        {
            // Example: fields "a,b" become values (@a,@b). The first @ comes from the format
            // string, and Replace puts one after each comma.
            return new StringBuilder(string.Format("insert into {0} ({1}) values (@{2})", Tablas.CONSUMO_MOVIMIENTOS, camposMovimiento, camposMovimiento.Replace(",", ",@")));
        }

        public StringBuilder actualizarMovimiento()
        {
            // Both ids must match, so a movement bound with the wrong @idConsumo updates nothing.
            return new StringBuilder(string.Format("update {0} set montoInicial=@montoInicial,montoCobrar=@montoCobrar,montoFinal=@montoFinal,periodoInicial=@periodoInicial,periodoFinal=@periodoFinal,fechaInicial=@fechaInicial,fechaFinal=@fechaFinal," +
                "descripcion=@descripcion,estatus=@estatus,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion where idMovimientoConsumo=@idMovimientoConsumo and idConsumo=@idConsumo", Tablas.CONSUMO_MOVIMIENTOS));
        }
    }
}
