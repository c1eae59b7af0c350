/*
 * Adds lookup of the ImpresionSucursal data for one idSucursal.
 */
using Common.Entities;

namespace DataAccess.Contracts
{
    public interface IRepositorioImpresionSucursal : IRepositorioGenerico<ImpresionSucursal>
    {
        ImpresionSucursal datosImpresionSucursal(long idSucursal);
    }
}
