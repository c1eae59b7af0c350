/*
 * Extends the generic VentaAtipica repository with a lookup by example and an existence check by
 * element id that returns the VentaAtipica itself.
 */
using Common.Entities;
using Common.ValueObjects;

namespace DataAccess.Contracts
{
    public interface IRepositorioVentaAtipica : IRepositorioGenerico<VentaAtipica>
    {
        VentaAtipica buscar(VentaAtipica ventaAtipica, TipoConexion tipoConexion);

        VentaAtipica validarVentaAtipicaExistente(long idElemento, TipoConexion tipoConexion);
    }
}
