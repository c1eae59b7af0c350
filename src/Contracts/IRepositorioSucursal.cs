/*
 * Extends the generic Sucursal repository with a catalogo listing that takes an esCombo flag, and
 * with a lookup by id.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioSucursal : IRepositorioGenerico<Sucursal>
    {
        IEnumerable<Sucursal> catalogo(bool esCombo);

        Sucursal sucursalPorId(long idSucursal);
    }
}
