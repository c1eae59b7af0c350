/*
 * Extends the generic Sublinea repository with a catalogo listing that takes an esCombo flag.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioSublinea : IRepositorioGenerico<Sublinea>
    {
        IEnumerable<Sublinea> catalogo(bool esCombo);
    }
}
