/*
 * Extends the generic UnidadCompra repository with a catalogo listing that takes an esCombo flag.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioUnidadCompra : IRepositorioGenerico<UnidadCompra>
    {
        IEnumerable<UnidadCompra> catalogo(bool esCombo);
    }
}
