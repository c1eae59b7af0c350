/*
 * Extends the generic SaldoFavor repository with lookups of a balance by client id or by balance
 * id, and with saving and fetching single MovimientosSaldoFavor movements by id.
 */
using Common.Entities;
using Common.ValueObjects;

namespace DataAccess.Contracts
{
    public interface IRepositorioSaldoFavor : IRepositorioGenerico<SaldoFavor>
    {
        SaldoFavor buscarSaldoCliente(long idCliente, TipoConexion tipoConexion);

        int guardarMovimiento(MovimientosSaldoFavor movimientosSaldoFavor, TipoConexion tipoConexion);

        SaldoFavor saldoFavorPorId(long idSaldoFavor, TipoConexion tipoConexion);

        MovimientosSaldoFavor movimientoSaldoFavorPorId(long idMovimientoSaldoFavor, TipoConexion tipoConexion);
    }
}
