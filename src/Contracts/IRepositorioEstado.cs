/*
 * Adds Estado reads: the full catalogo, a catalogo filtered by int idPais with esCombo, and one
 * Estado by int id.
 */
using Common.Catalogs;
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioEstado : IRepositorioGenerico<Estado>
    {
        IEnumerable<CatalogoEstado> catalogo();
        IEnumerable<CatalogoEstado> catalogo(int idPais, bool esCombo);
        Estado estadoPorId(int idEstado);
    }
}
