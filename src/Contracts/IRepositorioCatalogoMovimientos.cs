/*
 * Adds a catalogo query filtered by a TipoAjuste; unlike the inherited write members it takes no
 * TipoConexion.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioCatalogoMovimientos : IRepositorioGenerico<CatalogoMovimientos>
    {
        IEnumerable<CatalogoMovimientos> catalogo(TipoAjuste tipo);
    }
}
