/*
 * Adds a Categoria catalogo query, switched by esCombo, to the generic repository.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioCategoria : IRepositorioGenerico<Categoria>
    {
        IEnumerable<Categoria> catalogo(bool esCombo);
    }
}
