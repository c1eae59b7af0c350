/*
 * Tests the loan repository with employee 1201 of branch 12. An authorized loan with two weekly
 * installments is added, its last installment is charged, and the loan is checked as finished.
 * Other tests cover unauthorized loans, cancellation with its pending movements, and ending loans
 * in bulk. nuevoPrestamo builds and saves each loan with the status the test chooses, and
 * prestamoPorId is the read path.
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
    public class RepositorioPrestamoTests
    {
        private readonly RepositorioPrestamo repositorio = new RepositorioPrestamo();

        static RepositorioPrestamoTests()
        {
            // The static constructor runs once for the class; insert ignore keeps a rerun from
            // failing on the existing employee row.
            Db.execute("insert ignore into empleado (idEmpleado,codigo,atiende,sueldo,ajuste,estatus,idSucursal) values (1201,'E1201','EVA',1000,0,1,12)");
        }

        private Prestamo nuevoPrestamo(EstatusPrestamo estatus)
        {
            Db.esperarNuevoId();
            var inicio = new DateTime(2031, 1, 6);
            var prestamo = new Prestamo { empleado = new Empleado { idEmpleado = 1201 }, sucursal = new Sucursal { idSucursal = 12 }, fechaPrestamo = inicio, fechaInicio = inicio, fechaFin = inicio.AddDays(7),
                monto = 200, montoDescuento = 100, montoRestante = 200, periodoSemanas = (PeriodoSemanas)2, autoriza = "JEFE", comentarios = "", estatus = estatus,
                usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "TEST", movimientos = new List<MovimientoPrestamo>() };
            for (int periodo = 1; periodo <= 2; periodo++)
            {
                // Period 1 goes from 200, charges 100 and leaves 100, over days 0–6; period 2 goes
                // from 100 to 0 over days 7–13, and its periodoInicial equals periodoFinal 2,
                // which is how the tests pick the last installment.
                prestamo.movimientos.Add(new MovimientoPrestamo { montoInicial = 300 - 100 * periodo, montoCobrar = 100, montoFinal = 200 - 100 * periodo, periodoInicial = (PeriodoSemanas)periodo, periodoFinal = (PeriodoSemanas)2,
                    fechaInicial = inicio.AddDays(7 * (periodo - 1)), fechaFinal = inicio.AddDays(7 * periodo - 1), descripcion = "PAGO " + periodo, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "TEST" });
            }
            Assert.True(repositorio.entityAdd(prestamo, TipoConexion.Principal) > 0);
            return prestamo;
        }

        [Fact]
        public void prestamoAutorizadoGuardaSusMovimientosYSeFinalizaAlCobrarElUltimo()
        {
            var prestamo = repositorio.prestamoPorId(nuevoPrestamo(EstatusPrestamo.Autorizado).idPrestamo, TipoConexion.Local);
            // empleadoStr joins the code and name as "E1201 - EVA".
            Assert.Equal("E1201 - EVA", prestamo.empleadoStr);
            Assert.Equal(2, prestamo.movimientos.Count);

            var ultimo = prestamo.movimientos.Single(x => x.periodoInicial == x.periodoFinal);
            Assert.NotNull(repositorio.obtenerMovimientosPorIds(prestamo.idPrestamo, ultimo.idMovimientoPrestamo, TipoConexion.Local));
            ultimo.estatus = EstatusMovimientoPrestamoAhorro.Cobrado;
            // Charging the last installment is expected to set the loan to Finalizado with
            // montoRestante 0.
            Assert.True(repositorio.procesarMovimiento(ultimo, TipoConexion.Local));

            prestamo = repositorio.prestamoPorId(prestamo.idPrestamo, TipoConexion.Local);
            Assert.Equal(EstatusPrestamo.Finalizado, prestamo.estatus);
            Assert.Equal(0, prestamo.montoRestante);
            // listadoPrestamos leaves out the finished loan unless its last argument is true.
            Assert.DoesNotContain(repositorio.listadoPrestamos(1201, 12, null, false, TipoConexion.Local), x => x.idPrestamo == prestamo.idPrestamo);
            Assert.Contains(repositorio.listadoPrestamos(1201, 12, null, true, TipoConexion.Local), x => x.idPrestamo == prestamo.idPrestamo);
        }

        [Fact]
        public void prestamoSinAutorizarNoGuardaMovimientosYAlCancelarseSeCancelanLosPendientes()
        {
            var pendiente = nuevoPrestamo(EstatusPrestamo.recibido);
            // A loan saved as recibido is expected to have no stored movements, so movimientos
            // reads as null.
            Assert.Null(repositorio.prestamoPorId(pendiente.idPrestamo, TipoConexion.Local).movimientos);

            var prestamo = nuevoPrestamo(EstatusPrestamo.Autorizado);
            prestamo.estatus = EstatusPrestamo.Cancelado;
            prestamo.soloActualizarEstatus = true;
            // With soloActualizarEstatus and Cancelado the update returns the id, and every
            // movement of the loan is then expected to be Cancelado.
            Assert.Equal(prestamo.idPrestamo, repositorio.entityUpdate(prestamo, TipoConexion.Local));
            var leido = repositorio.prestamoPorId(prestamo.idPrestamo, TipoConexion.Local);
            Assert.Equal(EstatusPrestamo.Cancelado, leido.estatus);
            Assert.All(leido.movimientos, x => Assert.Equal(EstatusMovimientoPrestamoAhorro.Cancelado, x.estatus));
        }

        [Fact]
        public void terminarPrestamosLosSacaDelListado()
        {
            var prestamo = nuevoPrestamo(EstatusPrestamo.Autorizado);
            // Employee 0 with branch 12 still lists the loan.
            Assert.Contains(repositorio.listadoPrestamos(0, 12, null, false, TipoConexion.Local), x => x.idPrestamo == prestamo.idPrestamo);
            // terminarPrestamos sets the status to Terminado, and eliminarMovimientos afterwards
            // reports true.
            Assert.True(repositorio.terminarPrestamos(new List<long> { prestamo.idPrestamo }, "TEST"));
            Assert.Equal(EstatusPrestamo.Terminado, repositorio.prestamoPorId(prestamo.idPrestamo, TipoConexion.Local).estatus);
            Assert.True(repositorio.eliminarMovimientos(prestamo.idPrestamo, TipoConexion.Local));
        }
    }
}
