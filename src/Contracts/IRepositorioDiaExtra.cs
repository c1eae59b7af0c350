/*
 * Adds DiaExtra queries over a fechaInicio to fechaFin range, in which three bool flags go with
 * the estatus, the DiaExtra date and the nomina date. It also declares a bool check per idEmpleado
 * and date, and a lookup by id.
 */
using Common.Entities;
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioDiaExtra : IRepositorioGenerico<DiaExtra>
    {
       List<DiaExtra> listadoDiasExtra(DateTime fechaInicio, DateTime fechaFin, EstatusDiaExtra estatus, bool porEstatus, bool porFechaDiaExtra, bool porFechaNomina, TipoConexion tipoConexion);
       bool validaDiaExtraExistente(long idEmpleado, DateTime fechaDiaExtra, TipoConexion tipoConexion);
       DiaExtra diaExtraPorId(long idDiaExtra, TipoConexion tipoConexion);
   }
}
