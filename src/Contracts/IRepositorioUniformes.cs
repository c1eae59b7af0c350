/*
 * Extends the generic Uniforme repository with a catalogo listing and with single lookups by id or
 * by code, both on a chosen connection.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioUniformes : IRepositorioGenerico<Uniforme>
    {
        IEnumerable<Uniforme> catalogo(bool esCombo);

        Uniforme uniformePorId(long idUniforme, TipoConexion tipoConexion);

        Uniforme uniformePorCodigo(string codigo, TipoConexion tipoConexion);
    }
}
