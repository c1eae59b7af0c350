/*
 * Extends the generic UsoInterno repository with a lookup by consecutive number within a
 * TipoUsoInterno, and with a cancellation that returns an int.
 */
using Common.Entities;
using Common.ValueObjects;

namespace DataAccess.Contracts
{
    public interface IRepositorioUsoInterno : IRepositorioGenerico<UsoInterno>
    {
        UsoInterno buscar(int consecutivo, TipoUsoInterno tipo, TipoConexion tipoConexion);

        int cancelarUsoInterno(UsoInterno usoInterno, TipoConexion tipoConexion);
    }
}
