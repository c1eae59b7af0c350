/*
 * Declares the workshop-adjustment repository: movements for an Orden being filled or unfilled,
 * plus two guardarMovimientosEnTaller overloads, one fed by an OrdenTallerEnTaller with its
 * OrdenTaller and one by a UsoInterno.
 */
using Common.Entities;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Interface de acceso a datos de la entidad Ajustes_Taller
    /// </summary>
    public interface IRepositorioAjustesTaller : IRepositorioGenerico<AjustesTaller>
    {
        int guardarMovimientosOrdenSurtida(Orden orden, Common.ValueObjects.TipoConexion tipoConexion);
        int guardarMovimientosEnTaller(OrdenTallerEnTaller tallerEnTaller, OrdenTaller ordenTaller, Common.ValueObjects.TipoConexion tipoConexion);
        int guardarMovimientosEnTaller(UsoInterno usoInterno, Common.ValueObjects.TipoConexion tipoConexion);
        int guardarMovimientosOrdenQuitarSurtidoTaller(Orden orden, Common.ValueObjects.TipoConexion tipoConexion);
    }
}
