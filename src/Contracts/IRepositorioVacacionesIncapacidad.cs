/*
 * Extends the generic VacacionesIncapacidad repository with lookup by id. It also declares a
 * listing filtered by employee, branch and start date that also receives a Nomina and an
 * esValidacion flag.
 */
using Common.Entities;
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioVacacionesIncapacidad: IRepositorioGenerico<VacacionesIncapacidad>
    {
        List<VacacionesIncapacidad> listadoVacaciones(long idEmpleado, long idSucursal, DateTime fechaInicio, bool esValidacion, Nomina nomina, TipoConexion tipoConexion);

        VacacionesIncapacidad vacacionesIncapacidadPorId(long idVacacionesIncapacidad, TipoConexion tipoConexion);
    }
}
