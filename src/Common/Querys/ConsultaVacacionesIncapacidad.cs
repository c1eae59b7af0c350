/*
 * Builds the SQL for the vacaciones_incapacidad table: an insert, an update, and a listing whose
 * filters depend on which arguments are set. The update writes either just the status and audit
 * fields or the full record. Most values are bound by the caller as named @ parameters. The
 * cancelled status and the payroll date range are instead written into the text directly.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System.Text;

namespace Common.Querys
{
    /// <summary>
    /// Consultas de las vacaciones e incapacidades de los empleados
    /// </summary>
    public class ConsultaVacacionesIncapacidad
    {
        /// <summary>
        /// Table name used by every statement here; the employee table comes from Tablas.
        /// </summary>
        private const string VACACIONES_INCAPACIDAD = "vacaciones_incapacidad";

        public StringBuilder insertar()
        {
            // The id comes from the caller as @idVacacionesIncapacidad and is not generated by the
            // statement. fechaReincorporacion is left out of the insert; update sets it when
            // soloActualizarEstatus is false.
            return new StringBuilder(string.Format("insert into {0} (idVacacionesIncapacidad,idEmpleado,codigoConcepto,fechaSolicitud,fechaPago,fechaInicio,fechaFin,monto,modo,idSucursal,autoriza,comentarios,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion) " +
                "values (@idVacacionesIncapacidad,@idEmpleado,@codigoConcepto,@fechaSolicitud,@fechaPago,@fechaInicio,@fechaFin,@monto,@modo,@idSucursal,@autoriza,@comentarios,@estatus,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion)", VACACIONES_INCAPACIDAD));
        }

        /// <summary>
        /// Actualiza solo el estatus, o todos los datos y la fecha de reincorporación
        /// </summary>
        public StringBuilder update(EstatusVacacionesIncapacidades estatus, bool soloActualizarEstatus)
        {
            // The status and audit columns are set in both cases, from @estatus,
            // @fechaModificacion and @usuarioModificacion.
            var consulta = new StringBuilder(string.Format("update {0} set estatus=@estatus,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion", VACACIONES_INCAPACIDAD));
            if (!soloActualizarEstatus)
            {
                // This sets the full record except codigoConcepto, estatus-dependent fields and
                // the creation audit, which keep their inserted values.
                consulta.Append(",idEmpleado=@idEmpleado,fechaSolicitud=@fechaSolicitud,fechaPago=@fechaPago,fechaInicio=@fechaInicio,fechaFin=@fechaFin,monto=@monto,modo=@modo,idSucursal=@idSucursal,autoriza=@autoriza,comentarios=@comentarios,fechaReincorporacion=@fechaReincorporacion");
            }
            // The where clause must be appended after the optional columns, or the extra
            // assignments would land inside the condition.
            consulta.Append(" where idVacacionesIncapacidad=@idVacacionesIncapacidad");
            return consulta;
        }

        /// <summary>
        /// Por su identificador; o en validación las del empleado que cubren la fecha de inicio y no están canceladas;
        /// o las del empleado y la sucursal que se indiquen, pagadas en el periodo de la nómina si se indica
        /// </summary>
        public StringBuilder listadoVacaciones(long idVacacionesIncapacidad, long idEmpleado, long idSucursal, bool esValidacion, Nomina nomina)
        {
            var consulta = new StringBuilder(string.Format("select V.idVacacionesIncapacidad,V.idEmpleado,E.estatus as estatusEmpleado,concat(E.codigo,' - ',E.atiende) as empleadoStr,V.codigoConcepto,C.descripcion as concepto,V.fechaSolicitud,V.fechaPago,V.fechaInicio,V.fechaFin,V.monto,V.modo,V.idSucursal,V.autoriza,V.comentarios,V.estatus,V.usuarioCreacion,V.fechaCreacion,V.fechaModificacion,V.usuarioModificacion,V.fechaReincorporacion " +
                "from {0} V inner join {1} E on (E.idEmpleado=V.idEmpleado) left join concepto_nomina C on (C.codigoConcepto=V.codigoConcepto) where 1=1", VACACIONES_INCAPACIDAD, Tablas.EMPLEADO));
            // A positive id wins over every other argument. The query returns at most that record,
            // with no ordering.
            if (idVacacionesIncapacidad > 0)
            {
                consulta.Append(" and V.idVacacionesIncapacidad=@idVacacionesIncapacidad");
                return consulta;
            }
            // Validation searches one employee's records that are not cancelled and whose period
            // contains @fechaInicio. For example, a stored day 10 to day 14 record matches a start
            // on day 12. This branch also returns before the sucursal, payroll and ordering steps.
            if (esValidacion)
            {
                // The cancelled status is written as its integer value, 2, taken from
                // EstatusVacacionesIncapacidades.Cancelada.
                consulta.Append(string.Format(" and V.idEmpleado=@idEmpleado and date(@fechaInicio) between date(V.fechaInicio) and date(V.fechaFin) and V.estatus<>{0}", (int)EstatusVacacionesIncapacidades.Cancelada));
                return consulta;
            }
            // A zero or negative id means no employee filter; the same holds for idSucursal below.
            if (idEmpleado > 0)
            {
                consulta.Append(" and V.idEmpleado=@idEmpleado");
            }
            if (idSucursal > 0)
            {
                consulta.Append(" and V.idSucursal=@idSucursal");
            }
            if (nomina != null)
            {
                // The payroll period's dates are formatted as yyyy-MM-dd literals and compared on
                // the date part only, inclusive at both ends.
                consulta.Append(string.Format(" and date(V.fechaPago) between '{0:yyyy-MM-dd}' and '{1:yyyy-MM-dd}'", nomina.fechaInicio, nomina.fechaFin));
            }
            // Newest start date first.
            consulta.Append(" order by V.fechaInicio desc");
            return consulta;
        }
    }
}
