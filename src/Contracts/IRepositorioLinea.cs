/*
 * Adds a Linea catalogo query, switched by esCombo.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioLinea : IRepositorioGenerico<Linea>
    {
        IEnumerable<Linea> catalogo(bool esCombo);
    }
}
