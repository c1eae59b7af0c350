/*
 * Exercises RepositorioConsumo against a live database that the static constructor seeds once per
 * class with an employee, a branch, a payroll concept, two products and two uniforms, all under
 * fixed ids. Each test creates a consumo through guardar, which saves it over the remoto
 * connection with two weekly movimientos, and then reads, updates or lists it over Local. Together
 * the tests show how codigoConcepto and estatus decide whether movimientos are stored, how
 * applying the last week finishes a consumo, and how listadoConsumos filters by branch, concept
 * list, payroll week and the terminated flag.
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
    public class RepositorioConsumoTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// repository object.
        /// </summary>
        private readonly RepositorioConsumo repositorio = new RepositorioConsumo();
        /// <summary>
        /// Fixed start date shared by every consumo and movimiento. The weekly ranges and the
        /// payroll dates below are offsets from it.
        /// </summary>
        private static readonly DateTime inicio = new DateTime(2032, 3, 1);

        /// <summary>
        /// Runs once before the first test of the class. The delete of branch 6661 means lists only
        /// hold consumos made in this run.
        /// </summary>
        static RepositorioConsumoTests()
        {
            Db.execute("delete from consumo where idSucursal=6661"); // las filas de una corrida anterior
            // insert ignore keeps rows already present from earlier runs, so rerunning does not
            // fail on duplicate keys.
            Db.execute("insert ignore into empleado (idEmpleado,codigo,atiende) values (6661,'E6661','RITA')");
            Db.execute("insert ignore into sucursal (idSucursal,descripcion,abreviatura) values (6661,'SUCURSAL I6','SI6')");
            Db.execute("insert ignore into concepto_nomina (codigoConcepto,descripcion) values ('961','PRESTAMO I6')");
            Db.execute("insert ignore into producto (idProducto,codigoInterno,descripcion,productoReferencia,cantidadVenta) values (660061,'I6-C1','CLAVO I6',660061,1),(660062,'I6-C2','BOTA I6',660062,1)");
            // The second uniform links to product 0, which the uniform test relies on for an empty
            // codigoProducto.
            Db.execute("insert ignore into uniforme (idUniforme,codigo,descripcion,idProducto) values (6600063,'I6-BATA','BATA I6',660062),(6600064,'I6-GAFETE','GAFETE I6',0)");
        }

        /// <summary>
        /// Builds a consumo of 200 discounted 100 per week over two weeks (fechaFin is inicio + 13
        /// days) and asserts a positive id. The tests then read idConsumo and consecutivo from the
        /// returned object.
        /// </summary>
        private Consumo guardar(string codigoConcepto, EstatusPrestamo estatus, List<ProductoConsumo> productos = null)
        {
            Db.esperarNuevoId();
            var consumo = new Consumo { empleado = new Empleado { idEmpleado = 6661 }, codigoConcepto = codigoConcepto, fechaConsumo = inicio, fechaInicio = inicio, fechaFin = inicio.AddDays(13),
                monto = 200, montoDescuento = 100, montoRestante = 200, periodoSemanas = (PeriodoSemanas)2, sucursal = new Sucursal { idSucursal = 6661 }, autoriza = "JEFE", comentarios = "",
                estatus = estatus, usuarioCreacion = "I6", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "I6", productos = productos, movimientos = movimientos() };
            // Saved over remoto while every read in the tests goes through Local.
            Assert.True(repositorio.entityAdd(consumo, TipoConexion.remoto) > 0);
            return consumo;
        }

        /// <summary>
        /// Two weekly movimientos. Week 1 runs from 200 to 100 between inicio and inicio+6. Week 2
        /// runs from 100 to 0 between inicio+7 and inicio+13, and it is the only one whose
        /// periodoInicial equals periodoFinal (2 and 2).
        /// </summary>
        private static List<MovimientoConsumo> movimientos()
        {
            return Enumerable.Range(1, 2).Select(periodo => new MovimientoConsumo { montoInicial = 300 - 100 * periodo, montoCobrar = 100, montoFinal = 200 - 100 * periodo, periodoInicial = (PeriodoSemanas)periodo,
                periodoFinal = (PeriodoSemanas)2, fechaInicial = inicio.AddDays(7 * (periodo - 1)), fechaFinal = inicio.AddDays(7 * periodo - 1), descripcion = "SEMANA " + periodo, usuarioCreacion = "I6",
                fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "I6" }).ToList();
        }

        [Fact]
        public void consumoRecibidoGeneraSusMovimientosYSeFinalizaAlAplicarElUltimo()
        {
            // With concept 961 and estatus recibido, the two movimientos passed in are stored
            // right away.
            var consumo = repositorio.consumoPorId(guardar("961", EstatusPrestamo.recibido).idConsumo, TipoConexion.Local);
            // empleadoStr joins the employee code and atiende with " - ".
            Assert.Equal("E6661 - RITA", consumo.empleadoStr);
            Assert.Equal("PRESTAMO I6", consumo.conceptoStr);
            Assert.Equal("SI6", consumo.sucursal.abreviatura);
            Assert.Equal(2, consumo.movimientos.Count);
            Assert.Equal(consumo.idConsumo, repositorio.consumoPorConsecutivo(consumo.consecutivo, TipoConexion.Local).idConsumo);

            // Selects week 2, the last period.
            var ultimo = consumo.movimientos.Single(x => x.periodoInicial == x.periodoFinal);
            ultimo.estatus = EstatusMovimientoPrestamoAhorro.aplicado;
            // Applying the last week marks the consumo finalizado and brings montoRestante from
            // 200 down to 0.
            Assert.True(repositorio.procesarMovimiento(ultimo, TipoConexion.Local));
            Assert.Equal(EstatusMovimientoPrestamoAhorro.aplicado, repositorio.obtenerMovimientosPorIds(consumo.idConsumo, ultimo.idMovimientoConsumo, TipoConexion.Local).estatus);
            consumo = repositorio.consumoPorId(consumo.idConsumo, TipoConexion.Local);
            Assert.Equal(EstatusPrestamo.finalizado, consumo.estatus);
            Assert.Equal(0, consumo.montoRestante);

            // Reuses the week-1 template as a third movimiento, added after the consumo is
            // finished.
            var extra = movimientos()[0];
            extra.idConsumo = consumo.idConsumo;
            extra.idMovimientoConsumo = repositorio.guardarMovimiento(extra, TipoConexion.remoto);
            extra.montoCobrar = 50;
            Assert.Equal(extra.idMovimientoConsumo, repositorio.actualizarMovimiento(extra, TipoConexion.Local));
            Assert.Equal(50, repositorio.obtenerMovimientosPorIds(consumo.idConsumo, extra.idMovimientoConsumo, TipoConexion.Local).montoCobrar);
            // Deletes only the applied week-2 row, which leaves week 1 and the extra row, hence 2.
            Assert.True(repositorio.eliminarMovimientosporEstatus(consumo.idConsumo, EstatusMovimientoPrestamoAhorro.aplicado, TipoConexion.Local));
            Assert.Equal(2, repositorio.consumoPorId(consumo.idConsumo, TipoConexion.Local).movimientos.Count);
            Assert.True(repositorio.eliminarMovimientos(consumo.idConsumo, TipoConexion.Local));
            // Once every movimiento is deleted, consumoPorId yields null movimientos rather than
            // an empty list.
            Assert.Null(repositorio.consumoPorId(consumo.idConsumo, TipoConexion.Local).movimientos);
        }

        [Fact]
        public void consumoDeProductosEsperaLaAprobacionParaSusMovimientosYAlCancelarseSeCancelan()
        {
            var productos = new List<ProductoConsumo> { new ProductoConsumo { idProducto = 660061, cantidad = 2, precio = 100, importe = 200 } };
            // Concept 008 with products in estatus recibido stores no movimientos, even though
            // guardar passes two.
            var consumo = guardar("008", EstatusPrestamo.recibido, productos);
            var leido = repositorio.consumoPorConsecutivo(consumo.consecutivo, TipoConexion.Local);
            Assert.Null(leido.movimientos);
            Assert.Equal("I6-C1", leido.productos.Single().codigoProducto);

            // Changing the status to aprobado and adding a second product in one update makes both
            // movimientos and both products show up.
            consumo.estatus = EstatusPrestamo.aprobado;
            consumo.productos.Add(new ProductoConsumo { idProducto = 660062, cantidad = 1, precio = 50, importe = 50 });
            Assert.Equal(consumo.idConsumo, repositorio.entityUpdate(consumo, TipoConexion.Local));
            leido = repositorio.consumoPorId(consumo.idConsumo, TipoConexion.Local);
            Assert.Equal(2, leido.movimientos.Count);
            Assert.Equal(2, leido.productos.Count);

            consumo.estatus = EstatusPrestamo.cancelado;
            // With soloActualizarEstatus set, the cancel is a status-only update, and it still
            // carries estatus cancelado to every movimiento.
            consumo.soloActualizarEstatus = true;
            repositorio.entityUpdate(consumo, TipoConexion.Local);
            leido = repositorio.consumoPorId(consumo.idConsumo, TipoConexion.Local);
            Assert.Equal(EstatusPrestamo.cancelado, leido.estatus);
            Assert.All(leido.movimientos, x => Assert.Equal(EstatusMovimientoPrestamoAhorro.cancelado, x.estatus));
        }

        [Fact]
        public void uniformesConsumidosYListadoPorConceptoNominaYTerminados()
        {
            // For concept 014 the idProducto values are uniform ids. productosConsumo("014")
            // resolves them through uniforme: codigoInterno comes from the uniform, and
            // codigoProducto and productoReferencia come from the linked product, or "" when the
            // link is product 0.
            var productos = new List<ProductoConsumo> { new ProductoConsumo { idProducto = 6600063, cantidad = 1, precio = 300, importe = 300 }, new ProductoConsumo { idProducto = 6600064, cantidad = 1, precio = 20, importe = 20 } };
            var uniformes = guardar("014", EstatusPrestamo.aprobado, productos);
            var leidos = repositorio.productosConsumo(uniformes.idConsumo, "014", TipoConexion.Local);
            Assert.Equal(new[] { "I6-BATA", "I6-GAFETE" }, leidos.Select(x => x.codigoInterno));
            Assert.Equal(new[] { "I6-C2", "" }, leidos.Select(x => x.codigoProducto));
            Assert.Equal(660062, leidos[0].productoReferencia);
            // Dropping the second line and updating removes it from the stored products.
            uniformes.productos.RemoveAt(1);
            Assert.Equal(uniformes.idConsumo, repositorio.entityUpdate(uniformes, TipoConexion.Local));
            Assert.Equal(new[] { "I6-BATA" }, repositorio.productosConsumo(uniformes.idConsumo, "014", TipoConexion.Local).Select(x => x.codigoInterno));

            var otro = guardar("961", EstatusPrestamo.recibido);
            var conceptos = new List<UsuarioConcepto> { new UsuarioConcepto { codigoConcepto = "014" } };
            // With concept list 014, only consumos of that concept come back, so the 961 consumo
            // is left out.
            var lista = repositorio.listadoConsumos(6661, 6661, null, false, conceptos, TipoConexion.Local);
            Assert.Contains(lista, x => x.idConsumo == uniformes.idConsumo);
            Assert.DoesNotContain(lista, x => x.idConsumo == otro.idConsumo);

            // fechaInicio inicio+7 falls in week 2 (inicio+7 to inicio+13), so only the SEMANA 2
            // movimiento comes back. inicio+30 is past fechaFin, so the consumo is not listed at
            // all.
            var nomina = new Nomina { fechaInicio = inicio.AddDays(7), estatus = EstatusNomina.cerrada };
            var deLaSemana = repositorio.listadoConsumos(0, 6661, nomina, false, null, TipoConexion.Local).Where(x => x.idConsumo == otro.idConsumo).Single();
            Assert.Equal("SEMANA 2", deLaSemana.movimientos.Single().descripcion);
            nomina.fechaInicio = inicio.AddDays(30);
            Assert.DoesNotContain(repositorio.listadoConsumos(0, 6661, nomina, false, null, TipoConexion.Local), x => x.idConsumo == otro.idConsumo);

            // A terminated consumo disappears from the listing when the fourth argument is false.
            Assert.True(repositorio.terminarConsumos(new List<long> { otro.idConsumo }, "I6"));
            Assert.DoesNotContain(repositorio.listadoConsumos(6661, 6661, null, false, null, TipoConexion.Local), x => x.idConsumo == otro.idConsumo);
        }

        [Fact]
        public void listadoPorConceptosDeTexto()
        {
            // Concept codes with letters are matched too. Single holds because no other test in
            // the class uses P01.
            var conLetra = guardar("P01", EstatusPrestamo.recibido);
            var lista = repositorio.listadoConsumos(6661, 6661, null, false, new List<UsuarioConcepto> { new UsuarioConcepto { codigoConcepto = "P01" } }, TipoConexion.Local);
            Assert.Equal(conLetra.idConsumo, lista.Single().idConsumo);
        }

        [Fact]
        public void listadoConTerminadosLosIncluye()
        {
            var terminado = guardar("961", EstatusPrestamo.recibido);
            Assert.True(repositorio.terminarConsumos(new List<long> { terminado.idConsumo }, "I17"));
            // With the fourth argument true, terminated consumos are listed.
            Assert.Contains(repositorio.listadoConsumos(6661, 6661, null, true, null, TipoConexion.Local), x => x.idConsumo == terminado.idConsumo);
        }
    }
}
