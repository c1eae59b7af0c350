/*
 * Builds SQL text for employee lists, lookups and updates, returned as StringBuilder objects for
 * the caller to run. The private nombre fragment gives every name column the same form: first name
 * and both surnames joined with spaces. Some methods write values straight into the text, such as
 * the branch id or the list of positions. Others leave @ parameters for the caller to bind.
 */
using Common.Objetos;
using System.Collections.Generic;
using System.Text;

namespace Common.Querys
{
    public class ConsultaEmpleado
    {
        /// <summary>
        /// Uses the alias P, so it only fits queries that join the person table as P. concat_ws
        /// skips a null surname instead of making the whole name null.
        /// </summary>
        private string nombre = "concat_ws(' ', P.nombre, P.apellidoPaterno, P.apellidoMaterno)";

        /// <summary>
        /// Empleados de la sucursal (0: todas), ordenados por código (orden 0) o por sucursal y nombre (otro valor, reporte)
        /// </summary>
        public StringBuilder listaEmpleados(long idSucursal, int orden)
        {
            // Branch and position are left joins, so an employee without one still appears, with a
            // null sucursal or puesto. nacionalidad comes back twice: the raw code as
            // claveNacionalidad, and a label that is MEXICANA only for 'MX'.
            StringBuilder consulta = new StringBuilder(string.Format("select E.idEmpleado, E.codigo, {0} as empleado, E.telefono, E.celular, S.descripcion as sucursal, E.idPersona, E.sueldo, E.ajuste, E.estatus, " +
                "E.nacionalidad as claveNacionalidad, if(E.nacionalidad='MX','MEXICANA','EXTRANJERA') as nacionalidad, U.descripcion as puesto, E.montoInfonavit, E.procesarInfonavit, E.realizaEntregas, if(E.procesarInfonavit,'SI','NO') as infonavit " +
                "from {1} E inner join {2} P on (P.idPersona=E.idPersona) left join {3} S on (S.idSucursal=E.idSucursal) left join {4} U on (U.idPuesto=E.idPuesto)", nombre, Tablas.EMPLEADO, Tablas.PERSONA, Tablas.SUCURSAL, Tablas.PUESTO));
            // A value of 0 or less adds no filter, so every branch is listed. Example: idSucursal
            // 3 appends ' where E.idSucursal=3'.
            if (idSucursal > 0)
            {
                consulta.Append(string.Format(" where E.idSucursal={0}", idSucursal));
            }
            // Any orden other than 0 sorts by branch description and then by the empleado alias,
            // which is the built full name.
            consulta.Append(orden == 0 ? " order by E.codigo" : " order by S.descripcion, empleado");
            return consulta;
        }

        public StringBuilder listaEmpleadosPorPuesto(int idPuesto)
        {
            // Wraps the single position in a one-item list so both overloads share one query.
            return listaEmpleadosPorPuesto(new List<int> { idPuesto });
        }

        public StringBuilder listaEmpleadosPorPuesto(List<int> puestos)
        {
            // The position ids are written into the in list separated by commas; for example, 2
            // and 5 give 'in (2,5)'. The name column is aliased chofer whatever positions are
            // asked for.
            return new StringBuilder(string.Format("select E.idEmpleado, {0} as chofer from {1} E inner join {2} P on (P.idPersona=E.idPersona) where E.idPuesto in ({3}) order by chofer",
                nombre, Tablas.EMPLEADO, Tablas.PERSONA, string.Join(",", puestos)));
        }

        public StringBuilder actualizarEmpleado()
        {
            // The code, the person and the creation columns are not in the set list, so this
            // update cannot change them.
            return new StringBuilder(string.Format("update {0} set idSucursal=@idSucursal, estatus=@estatus, telefono=@telefono, celular=@celular, idPuesto=@idPuesto, idCategoria=@idCategoria, seguroSocial=@seguroSocial, " +
                "sueldo=@sueldo, fechaIngreso=@fechaIngreso, usuarioModificacion=@usuarioModificacion, fechaModificacion=@fechaModificacion, idArea=@idArea, ajuste=@ajuste, montoFalta=@montoFalta, " +
                "montoFaltaJustificada=@montoFaltaJustificada, nacionalidad=@nacionalidad, montoInfonavit=@montoInfonavit, procesarInfonavit=@procesarInfonavit, clavePersonal=@clavePersonal, " +
                "atiende=@atiende, realizaEntregas=@realizaEntregas where idEmpleado=@idEmpleado", Tablas.EMPLEADO));
        }

        public StringBuilder empleadoPorId()
        {
            // Returns the branch abbreviation next to its id. The left join keeps an employee
            // whose branch is missing, with a null abbreviation.
            return new StringBuilder(string.Format("select E.idEmpleado, E.codigo, E.idPersona, E.idSucursal, S.abreviatura, E.estatus, E.telefono, E.celular, E.idPuesto, E.idCategoria, E.idArea, E.seguroSocial, E.sueldo, " +
                "E.fechaIngreso, E.usuarioCreacion, E.fechaCreacion, E.usuarioModificacion, E.fechaModificacion, E.ajuste, E.montoFalta, E.montoFaltaJustificada, E.nacionalidad, E.montoInfonavit, " +
                "E.procesarInfonavit, E.clavePersonal, E.atiende, E.realizaEntregas from {0} E left join {1} S on (S.idSucursal=E.idSucursal) where E.idEmpleado=@idEmpleado", Tablas.EMPLEADO, Tablas.SUCURSAL));
        }

        public StringBuilder buscarEmpleadoPorCodigo()
        {
            // Matches the code exactly and returns one row for each employee that has it.
            return new StringBuilder(string.Format("select idEmpleado, codigo from {0} where codigo=@codigo", Tablas.EMPLEADO));
        }

        public StringBuilder obtenerBuscarClavePersonal()
        {
            // Returns only the atiende column of the rows whose clavePersonal matches.
            return new StringBuilder(string.Format("select atiende from {0} where clavePersonal=@clavePersonal", Tablas.EMPLEADO));
        }
    }
}
