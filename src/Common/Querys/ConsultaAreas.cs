/*
 * Builds the SELECT texts for the areas catalog and for marking which areas an employee has;
 * nothing is executed here, and the caller binds @idEmpleado for the second.
 */
using Common.Objetos;
using System.Text;

namespace Common.Querys
{
    public class ConsultaAreas
    {
        /// <summary>
        /// Áreas con el nombre de su encargado
        /// </summary>
        public StringBuilder catalogoAreas()
        {
            // Both joins are left joins, so an area with no employee or person still appears;
            // concat_ws skips null name parts and ifnull turns a missing encargado into an empty
            // string.
            return new StringBuilder(string.Format("select A.idArea, A.descripcion, ifnull(concat_ws(' ', P.nombre, P.apellidoPaterno, P.apellidoMaterno),'') as encargado, A.idEmpleado, A.aplicaRequisicion, A.estatus " +
                "from {0} A left join {1} E on (E.idEmpleado=A.idEmpleado) left join {2} P on (P.idPersona=E.idPersona) order by A.descripcion", Tablas.AREA, Tablas.EMPLEADO, Tablas.PERSONA));
        }

        /// <summary>
        /// Todas las áreas; seleccionado 1 en las asignadas al empleado @idEmpleado
        /// </summary>
        public StringBuilder empleadoAreas()
        {
            // The employee filter sits in the join condition, not in a where clause, so every area
            // is returned; seleccionado is 1 only when a matching employee-area row exists.
            return new StringBuilder(string.Format("select A.idArea, A.descripcion, if(EA.idArea is null,0,1) as seleccionado from {0} A left join {1} EA on (EA.idArea=A.idArea and EA.idEmpleado=@idEmpleado) order by A.descripcion",
                Tablas.AREA, Tablas.EMPLEADO_AREA));
        }
    }
}
