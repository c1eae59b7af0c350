/*
 * Covers RepositorioCredito for client 770020, whose creditoMaximo is 3000. The test reads a
 * balance before any credit exists, creates and updates the credit, saves movements with a
 * generated or a given id, and marks them processed. The saldo query folds a remision's
 * adjustments into its record value. procesarAbonoCredito marks the ids in creditosProcesar and
 * takes the processing branch from a Cargo movimiento in the list only when its second argument is
 * false.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioCreditoTests
    {
        /// <summary>
        /// montoInicial 0 makes montoFinal equal monto. The default idRemision is shared by both
        /// movements of the first test, which is how the adjustment attaches to the other movement.
        /// </summary>
        static MovimientosCredito movimiento(long idCredito, long id, TipoMovimientoFinanciero tipo, OrigenMovimientoFinanciero origen, double monto, long idRemision = 770099) => new MovimientosCredito
        {
            idMovimientoCredito = id, idCredito = idCredito, tipo = tipo, origen = origen, fechaOrigen = DateTime.Today, sucursal = new Sucursal { idSucursal = 7707 },
            folio = 21, comentarios = "NOTA 21", montoInicial = 0, monto = monto, montoFinal = monto, fechaCreacion = DateTime.Now, usuarioCreacion = "CR7", idRemision = idRemision
        };

        [Fact]
        public void creditoConCargoAjusteYAbonoProcesado()
        {
            Db.execute("insert into cliente (idCliente,idPersona,creditoMaximo) values (770020,770020,3000)");
            Db.execute("insert ignore into sucursal (idSucursal,descripcion) values (7707,'SUCURSAL I7')");
            var repositorio = new RepositorioCredito();
            // With no credit yet, the result has id 0 and the client's creditoMaximo, no
            // movimientos, and the report is null.
            var sinCredito = repositorio.buscarSaldoCliente(770020, DateTime.MinValue, 0, false, TipoConexion.Local);
            Assert.Equal(0, sinCredito.idCredito);
            Assert.Equal(3000, sinCredito.creditoMaximo);
            Assert.Null(sinCredito.movimientos);
            Assert.Null(repositorio.buscarSaldoClienteReporte(770020, DateTime.MinValue, TipoConexion.Local));

            long idCredito = repositorio.entityAdd(new Credito { cliente = new Cliente { idCliente = 770020 }, creditoActual = 0, fechaCreacion = DateTime.Now,
                usuarioCreacion = "CR7", fechaModificacion = DateTime.Now, usuarioModificacion = "CR7" }, TipoConexion.SIMPLE);
            // A credit saved with no id gets a generated one, which the test expects to start with
            // "37".
            Assert.StartsWith("37", idCredito.ToString());
            Assert.Equal(idCredito, repositorio.entityUpdate(new Credito { idCredito = idCredito, creditoActual = 1000, fechaModificacion = DateTime.Now, usuarioModificacion = "CR7" }, TipoConexion.Local));

            // el movimiento sin id toma uno con el código del modelo; el ajuste (origen 6) de la misma remisión lleva el suyo
            long idCargo = repositorio.guardarMovimiento(movimiento(idCredito, 0, TipoMovimientoFinanciero.Abono, OrigenMovimientoFinanciero.REMISION, 1000), TipoConexion.Local);
            Assert.StartsWith("86", idCargo.ToString());
            repositorio.guardarMovimiento(movimiento(idCredito, 770031, TipoMovimientoFinanciero.Cargo, OrigenMovimientoFinanciero.AJUSTE, 200), TipoConexion.Local);

            // Lookup by idCredito, with client 0 and the flag true, returns the movements.
            var credito = repositorio.buscarSaldoCliente(0, DateTime.Today, idCredito, true, TipoConexion.Local);
            Assert.Equal(1000, credito.creditoActual);
            Assert.Equal(2, credito.movimientos.Count);
            // el movimiento tipo 0 de la remisión (origen 2) vale su monto menos sus ajustes
            var cargo = credito.movimientos.Single(x => x.idMovimientoCredito == idCargo);
            Assert.Equal(1, cargo.tieneAjustes);
            // Worked value: 1000 from the remision movement minus the 200 adjustment gives 800,
            // while the adjustment itself counts 0.
            Assert.Equal(800, cargo.valorRegistro);
            Assert.Equal("SUCURSAL I7", cargo.sucursalStr);
            Assert.Equal(0, credito.movimientos.Single(x => x.idMovimientoCredito == 770031).valorRegistro);
            // The report returns one row per movement, so two rows.
            Assert.Equal(2, repositorio.buscarSaldoClienteReporte(770020, DateTime.Today, TipoConexion.Local).Rows.Count);

            // procesar el abono marca los movimientos y, por el cargo, la sucursal que cobró
            var ajuste = credito.movimientos.Single(x => x.idMovimientoCredito == 770031);
            // The branch is set on the Cargo movement, yet it lands on idCargo, the processed
            // Abono.
            ajuste.sucursalProceso = new Sucursal { idSucursal = 7707 };
            credito.creditosProcesar = new List<long> { idCargo };
            Assert.Equal(idCredito, repositorio.procesarAbonoCredito(credito, false, TipoConexion.Local));
            var procesado = repositorio.obtenerMovimientoCreditoPorId(idCargo, TipoConexion.Local);
            Assert.True(procesado.procesado);
            Assert.Equal(7707, procesado.sucursalProceso.idSucursal);
            Assert.Equal("SUCURSAL I7", procesado.sucursalProcesoStr);
            Assert.NotEqual(DateTime.MinValue, procesado.fechaProceso);
            // The adjustment is not in creditosProcesar, so it stays unprocessed.
            Assert.False(repositorio.obtenerMovimientoCreditoPorId(770031, TipoConexion.Local).procesado);
        }

        [Fact]
        public void procesarSinMovimientosNoActualizaYLaCancelacionNoAsignaSucursal()
        {
            var repositorio = new RepositorioCredito();
            // With nothing to process, the call returns 0 instead of the credit id.
            Assert.Equal(0, repositorio.procesarAbonoCredito(new Credito { idCredito = 770032 }, false, TipoConexion.Local));

            repositorio.guardarMovimiento(movimiento(770032, 770033, TipoMovimientoFinanciero.Cargo, OrigenMovimientoFinanciero.REMISION, 50, 770098), TipoConexion.Local);
            var credito = new Credito { idCredito = 770032, creditosProcesar = new List<long> { 770033 },
                movimientos = new List<MovimientosCredito> { new MovimientosCredito { tipo = TipoMovimientoFinanciero.Cargo, sucursalProceso = new Sucursal { idSucursal = 7707 } } } };
            // With the second argument true, the row is marked processed but gets branch 0,
            // although the list holds a Cargo with 7707.
            Assert.Equal(770032, repositorio.procesarAbonoCredito(credito, true, TipoConexion.Local));
            var movimientoCancelado = repositorio.obtenerMovimientoCreditoPorId(770033, TipoConexion.Local);
            Assert.True(movimientoCancelado.procesado);
            Assert.Equal(0, movimientoCancelado.sucursalProceso.idSucursal);

            // actualizarMovimiento marca por remisión, tipo y folio
            repositorio.guardarMovimiento(movimiento(770032, 770034, TipoMovimientoFinanciero.Abono, OrigenMovimientoFinanciero.REMISION, 10, 770098), TipoConexion.Local);
            repositorio.actualizarMovimiento(new MovimientosCredito { idMovimientoCredito = 770034, idRemision = 770098, tipo = TipoMovimientoFinanciero.Abono, folio = 21,
                fechaProceso = DateTime.Now, sucursalProceso = new Sucursal { idSucursal = 7707 } }, TipoConexion.Local);
            // Reading back 7707 shows the update found the row saved just above through remision
            // 770098, Abono and folio 21.
            Assert.Equal(7707, repositorio.obtenerMovimientoCreditoPorId(770034, TipoConexion.Local).sucursalProceso.idSucursal);
        }
    }
}
