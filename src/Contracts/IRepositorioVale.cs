/*
 * Extends the generic Vale repository with lookups by example, by reference, by id, and by origin
 * id.
 */
using Common.Entities;
using Common.ValueObjects;


namespace DataAccess.Contracts
{
    public interface IRepositorioVale : IRepositorioGenerico<Vale>
    {
        Vale buscar(Vale vale, TipoConexion tipoConexion);

        bool validarValeExistente(long idOrigen, TipoConexion tipoConexion);

        Vale buscarPorReferencia(string referencia, TipoConexion tipoConexion);

        Vale valePorId(long idVale, TipoConexion tipoConexion);

        /// <summary>
        /// Overloads validarValeExistente: the single-id form returns a bool, while this form also
        /// takes an OrigenMovimientoFinanciero and returns the Vale itself.
        /// </summary>
        Vale validarValeExistente(long idOrigen, OrigenMovimientoFinanciero origen, TipoConexion tipoConexion);
    }
}
