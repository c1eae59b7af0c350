/*
 * Exercises the customer credit-balance repository across CONEXION_PRINCIPAL and Local. It creates
 * a balance of 100 and records a charge of 40 with before and after amounts of 100 and 60. It then
 * updates the balance to 60 on Local and reads it back by customer, by balance id and by movement
 * id. Reads on Local see rows written on the main connection.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioSaldoFavorTests
    {
        [Fact]
        public void saldoConMovimientos()
        {
            var repositorio = new RepositorioSaldoFavor();
            // With no balance for customer 770040, the lookup returns null rather than an empty
            // object.
            Assert.Null(repositorio.buscarSaldoCliente(770040, TipoConexion.Local));

            // en la conexión principal el id se arma con el código del modelo
            long idSaldoFavor = repositorio.entityAdd(new SaldoFavor { cliente = new Cliente { idCliente = 770040 }, saldoActual = 100, fechaCreacion = DateTime.Now,
                usuarioCreacion = "SF7", fechaModificacion = DateTime.Now, usuarioModificacion = "SF7" }, TipoConexion.CONEXION_PRINCIPAL);
            Assert.StartsWith("38", idSaldoFavor.ToString());

            // The caller supplies all three amounts, which agree as 100 − 40 = 60.
            Assert.Equal(1, repositorio.guardarMovimiento(new MovimientosSaldoFavor { idSaldoFavor = idSaldoFavor, tipo = TipoMovimientoFinanciero.Cargo,
                origen = OrigenMovimientoFinanciero.REMISION, fechaOrigen = DateTime.Today, sucursal = new Sucursal { idSucursal = 7 }, folio = 15, comentarios = "DEVOLUCION",
                montoInicial = 100, monto = 40, montoFinal = 60, fechaCreacion = DateTime.Now, usuarioCreacion = "SF7" }, TipoConexion.CONEXION_PRINCIPAL));
            // entityUpdate returns the balance id, not a row count, and the modifying user changes
            // to SF7B.
            Assert.Equal(idSaldoFavor, repositorio.entityUpdate(new SaldoFavor { idSaldoFavor = idSaldoFavor, saldoActual = 60, fechaModificacion = DateTime.Now, usuarioModificacion = "SF7B" }, TipoConexion.Local));

            var saldo = repositorio.buscarSaldoCliente(770040, TipoConexion.Local);
            Assert.Equal(idSaldoFavor, saldo.idSaldoFavor);
            Assert.Equal(60, saldo.saldoActual);
            Assert.Equal("SF7B", saldo.usuarioModificacion);
            // buscarSaldoCliente also loads the movements, and exactly one is expected.
            var movimiento = Assert.Single(saldo.movimientos);
            Assert.StartsWith("87", movimiento.idMovimientoSaldoFavor.ToString());
            Assert.Equal(40, movimiento.monto);

            Assert.Equal(770040, repositorio.saldoFavorPorId(idSaldoFavor, TipoConexion.Local).cliente.idCliente);
            // Looking up by movement id restores the origin enum, the branch and the comments.
            var porId = repositorio.movimientoSaldoFavorPorId(movimiento.idMovimientoSaldoFavor, TipoConexion.Local);
            Assert.Equal(OrigenMovimientoFinanciero.REMISION, porId.origen);
            Assert.Equal(7, porId.sucursal.idSucursal);
            Assert.Equal("DEVOLUCION", porId.comentarios);
        }
    }
}
