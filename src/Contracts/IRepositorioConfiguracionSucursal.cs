/*
 * Adds a lookup of one ConfiguracionSucursal by a string codigo and an idSucursal, without a
 * TipoConexion.
 */
using Common.Entities;
using Common.ValueObjects;

namespace DataAccess.Contracts
{
    public interface IRepositorioConfiguracionSucursal : IRepositorioGenerico<ConfiguracionSucursal>
    {
        ConfiguracionSucursal obtenerConfiguracionPorId(string codigo, long idSucursal);
    }
}
