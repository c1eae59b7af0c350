/*
 * Declares MaterialDaniado access: a guardar that returns int beside the inherited entityAdd, a
 * buscar that takes a MaterialDaniado, a date-range catalog, and an int check by idOrigen.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioMaterialDaniado : IRepositorioGenerico<MaterialDaniado>
    {
       int guardar(MaterialDaniado requisicion, TipoConexion tipoConexion);
       MaterialDaniado buscar(MaterialDaniado materialDaniado, TipoConexion tipoConexion);
       /// <summary>
       /// The range runs from fechaInicio to fechaFin and returns CatalogoMaterialDaniado rows.
       /// </summary>
       IEnumerable<CatalogoMaterialDaniado> obtenerMaterialDaniado(DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion);
       int validarExistenciaMaterialDaniado(long idOrigen, TipoConexion tipoConexion);
    }
}
