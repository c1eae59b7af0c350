/*
 * Declares data access for Credito balances and their MovimientosCredito entries; each movement is
 * saved, updated and read by id on its own. Balance queries run per cliente from a fechaInicio.
 */
using Common.Entities;
using Common.ValueObjects;
using System;
using System.Data;

namespace DataAccess.Contracts
{
    public interface IRepositorioCredito : IRepositorioGenerico<Credito>
    {
        /// <summary>
        /// The bool porIdCredito is paired with idCredito, alongside the idCliente and fechaInicio
        /// keys.
        /// </summary>
        Credito buscarSaldoCliente(long idCliente, DateTime fechaInicio, long idCredito, bool porIdCredito, TipoConexion tipoConexion);
        long guardarMovimiento(MovimientosCredito movimientosCredito, TipoConexion tipoConexion);
        long procesarAbonoCredito(Credito credito, bool esCancelarRemision, TipoConexion tipoConexion);
        MovimientosCredito obtenerMovimientoCreditoPorId(long idMovimientoCredito, TipoConexion tipoConexion);
        long actualizarMovimiento(MovimientosCredito movimientosCredito, TipoConexion tipoConexion);
        /// <summary>
        /// Takes the same idCliente and fechaInicio as buscarSaldoCliente but yields a DataTable.
        /// </summary>
        DataTable buscarSaldoClienteReporte(long idCliente, DateTime fechaInicio, TipoConexion tipoConexion);
    }
}
