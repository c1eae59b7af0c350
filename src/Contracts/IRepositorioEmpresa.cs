/*
 * Adds an Empresa catalogo query, switched by esCombo, to the generic repository.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioEmpresa : IRepositorioGenerico<Empresa>
    {
        IEnumerable<Empresa> catalogo(bool esCombo);
    }
}
