/*
 * Builds SQL for employee loans and their movement records. It inserts loans and movements,
 * updates a loan either fully or only its status, and lists loans. listadoPrestamos starts from
 * "where 1=1", so each optional filter can be appended as " and ...", with the ordering added at
 * the end.
 */
using Common.Objetos;
using Common.ValueObjects;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de los préstamos a empleados y sus movimientos
    /// </summary>
    public class ConsultaPrestamo
    {
        public StringBuilder insertar()
        {
            // periodoActual is written here, and update never changes it.
            return new StringBuilder(string.Format("insert into {0} (idPrestamo,idEmpleado,fechaPrestamo,fechaInicio,fechaFin,monto,montoDescuento,montoRestante,tipoDescuento,periodoSemanas,periodoActual,idSucursal,autoriza,comentarios,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion) " +
                "values (@idPrestamo,@idEmpleado,@fechaPrestamo,@fechaInicio,@fechaFin,@monto,@montoDescuento,@montoRestante,@tipoDescuento,@periodoSemanas,@periodoActual,@idSucursal,@autoriza,@comentarios,@estatus,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion)", Tablas.PRESTAMO));
        }

        public StringBuilder insertarMovimientoPrestamo()
        {
            // Each movement keeps the amount, period and date before and after a charge.
            return new StringBuilder(string.Format("insert into {0} (idMovimientoPrestamo,idPrestamo,montoInicial,montoCobrar,montoFinal,periodoInicial,periodoFinal,fechaInicial,fechaFinal,descripcion,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion) " +
                "values (@idMovimientoPrestamo,@idPrestamo,@montoInicial,@montoCobrar,@montoFinal,@periodoInicial,@periodoFinal,@fechaInicial,@fechaFinal,@descripcion,@estatus,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion)", Tablas.PRESTAMO_MOVIMIENTOS));
        }

        /// <summary>
        /// Actualiza el préstamo: solo su estatus, o todos sus datos
        /// </summary>
        public StringBuilder update(EstatusPrestamo estatus, bool soloActualizarEstatus)
        {
            // The status is always taken from the @estatus parameter, along with the audit fields.
            var consulta = new StringBuilder(string.Format("update {0} set estatus=@estatus,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion", Tablas.PRESTAMO));
            if (!soloActualizarEstatus)
            {
                // A full update leaves fechaPrestamo, periodoActual and idSucursal as they are.
                consulta.Append(",idEmpleado=@idEmpleado,fechaInicio=@fechaInicio,fechaFin=@fechaFin,monto=@monto,montoDescuento=@montoDescuento,montoRestante=@montoRestante,tipoDescuento=@tipoDescuento,periodoSemanas=@periodoSemanas,autoriza=@autoriza,comentarios=@comentarios");
            }
            consulta.Append(" where idPrestamo=@idPrestamo");
            return consulta;
        }

        /// <summary>
        /// Préstamo por su identificador, o los del empleado y la sucursal que se indiquen; sin los terminados, finalizados y cancelados si no se piden
        /// </summary>
        public StringBuilder listadoPrestamos(long idPrestamo, long idEmpleado, long idSucursal, bool soloAutorizados, bool mostrarTerminados)
        {
            var consulta = new StringBuilder(string.Format("select P.idPrestamo,P.idEmpleado,concat(E.codigo,' - ',E.atiende) as empleadoStr,P.fechaPrestamo,P.fechaInicio,P.fechaFin,P.monto,P.montoDescuento,P.montoRestante,P.tipoDescuento,P.periodoSemanas,P.periodoActual,P.idSucursal,P.autoriza,P.comentarios,P.estatus,P.usuarioCreacion,P.fechaCreacion,P.fechaModificacion,P.usuarioModificacion " +
                "from {0} P inner join {1} E on (E.idEmpleado=P.idEmpleado) where 1=1", Tablas.PRESTAMO, Tablas.EMPLEADO));
            // A positive idPrestamo returns early, so no other filter or ordering applies.
            if (idPrestamo > 0)
            {
                consulta.Append(" and P.idPrestamo=@idPrestamo");
                return consulta;
            }
            if (idEmpleado > 0)
            {
                consulta.Append(" and P.idEmpleado=@idEmpleado");
            }
            if (idSucursal > 0)
            {
                consulta.Append(" and P.idSucursal=@idSucursal");
            }
            // The status filters can combine with the employee and branch filters.
            if (soloAutorizados)
            {
                consulta.Append(string.Format(" and P.estatus={0}", (int)EstatusPrestamo.Autorizado));
            }
            if (!mostrarTerminados)
            {
                // Unless mostrarTerminados is set, loans in the Cancelado, Finalizado and
                // Terminado statuses are hidden.
                consulta.Append(string.Format(" and P.estatus not in ({0},{1},{2})", (int)EstatusPrestamo.Cancelado, (int)EstatusPrestamo.Finalizado, (int)EstatusPrestamo.Terminado));
            }
            // The newest loan comes first.
            consulta.Append(" order by P.fechaPrestamo desc");
            return consulta;
        }
    }
}
