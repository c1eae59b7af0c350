/*
 * Adds a Marca catalogo query, switched by esCombo.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioMarca : IRepositorioGenerico<Marca>
    {
        IEnumerable<Marca> catalogo(bool esCombo);
    }
}
