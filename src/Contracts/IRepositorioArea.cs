/*
 * Declares area data access: area catalogs optionally shaped for combo boxes, the areas of one
 * employee, adding or removing an employee-area link chosen by the eliminar flag, and pruebaId.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Interface de acceso a datos de la entidad Area
    /// </summary>
    public interface IRepositorioArea : IRepositorioGenerico<Area>
    {
        IEnumerable<CatalogoArea> catalogo(bool esCombo);
        IEnumerable<CatalogoArea> empleadoAreas(long idEmpleado, bool esCombo, bool soloAsignadas, TipoConexion tipoConexion);
        int agregarQuitarArea(bool eliminar, long idEmpleado, long idArea, bool vieneDeEmpleado, TipoConexion tipoConexion);
        long pruebaId();
    }
}
