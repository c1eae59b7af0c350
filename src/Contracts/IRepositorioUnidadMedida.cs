/*
 * Extends the generic UnidadMedida repository with a catalogo listing that takes an esCombo flag.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioUnidadMedida : IRepositorioGenerico<UnidadMedida>
    {
        IEnumerable<UnidadMedida> catalogo(bool esCombo);
    }
}
