/*
 * Extends the generic Ubicacion repository with a catalogo listing, a lookup by id, and a check of
 * whether a location key already exists within a given branch.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioUbicacion : IRepositorioGenerico<Ubicacion>
    {
        IEnumerable<Ubicacion> catalogo(bool esCombo);

        Ubicacion ubicacionPorId(long idUbicacion, TipoConexion tipoConexion);

        bool validarClaveExistente(string claveUbicacion, long idSucursal, TipoConexion tipoConexion);
    }
}
