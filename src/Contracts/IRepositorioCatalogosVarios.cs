/*
 * Adds a catalogo query of CatalogoAdquisicion entries for empleados, taking esCombo but no
 * TipoConexion.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioCatalogosVarios : IRepositorioGenerico<CatalogoAdquisicion>
    {
       IEnumerable<CatalogoAdquisicion> catalogoAquisicionEmpleados(bool esCombo);
    }
}
