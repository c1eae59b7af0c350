/*
 * Builds SQL for extra workdays: updating one record, listing them with optional filters, and
 * finding an employee's existing record on a date. Each statement is returned as StringBuilder
 * text with @ placeholders that the caller binds.
 */
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Text;

namespace Common.Querys
{
    public class ConsultaDiaExtra
    {
        /// <summary>
        /// Actualiza el día extra; al pagarse guarda también quién hizo el corte (@usuarioCorte)
        /// </summary>
        public StringBuilder entityUpdate(EstatusDiaExtra estatus)
        {
            // The base set list. The optional column is appended before the where clause.
            StringBuilder consulta = new StringBuilder(string.Format("update {0} set idEmpleado=@idEmpleado, monto=@monto, comentarios=@comentarios, estatus=@estatus, fechaNomina=@fechaNomina, " +
                "fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion", Tablas.DIA_EXTRA));
            // Only PAGADO adds usuarioCorte, so @usuarioCorte needs binding only then.
            if (estatus == EstatusDiaExtra.PAGADO)
            {
                consulta.Append(", usuarioCorte=@usuarioCorte");
            }
            return consulta.Append(" where idDiaExtra=@idDiaExtra");
        }

        /// <summary>
        /// Días extra con el nombre del empleado, filtrados por @estatus y por @fechaInicio/@fechaFin sobre la fecha del día extra o la de nómina
        /// </summary>
        public StringBuilder listadoDiasExtra(bool porEstatus, bool porFechaDiaExtra, bool porFechaNomina)
        {
            // Seeding with 1=1 keeps the joined where clause valid when every flag is false, which
            // lists all records. Example: porEstatus plus porFechaNomina gives 1=1 and
            // D.estatus=@estatus and date(D.fechaNomina) between @fechaInicio and @fechaFin.
            List<string> filtros = new List<string> { "1=1" };
            if (porEstatus) filtros.Add("D.estatus=@estatus");
            // Both date filters share @fechaInicio and @fechaFin, so with both flags set, both
            // dates must fall in the same range.
            if (porFechaDiaExtra) filtros.Add("date(D.fechaDiaExtra) between @fechaInicio and @fechaFin");
            if (porFechaNomina) filtros.Add("date(D.fechaNomina) between @fechaInicio and @fechaFin");
            return new StringBuilder(string.Format("select D.idDiaExtra, D.idEmpleado, concat_ws(' ', P.nombre, P.apellidoPaterno, P.apellidoMaterno) as empleadoStr, D.fechaDiaExtra, D.monto, D.idSucursal, D.comentarios, D.estatus, " +
                "D.fechaNomina, D.usuarioCreacion, D.fechaCreacion, D.fechaModificacion, D.usuarioModificacion, D.usuarioCorte from {0} D left join {1} E on (E.idEmpleado=D.idEmpleado) left join {2} P on (P.idPersona=E.idPersona) " +
                "where {3} order by D.fechaDiaExtra", Tablas.DIA_EXTRA, Tablas.EMPLEADO, Tablas.PERSONA, string.Join(" and ", filtros)));
        }

        /// <summary>
        /// date() drops the time part, so a record at any time on that day matches.
        /// </summary>
        public StringBuilder validaDiaExtraExistente()
        {
            return new StringBuilder(string.Format("select idDiaExtra from {0} where idEmpleado=@idEmpleado and date(fechaDiaExtra)=@fechaDiaExtra", Tablas.DIA_EXTRA));
        }
    }
}
