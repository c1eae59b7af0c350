/*
 * Tests the payroll repository against the live database. A static constructor seeds concepts and
 * two employees, and the nuevaNomina helper inserts a fresh week for branch 11. The tests then
 * check payroll movements from creation to deletion and the generation of salary, adjustment and
 * INFONAVIT rows. They also check the inactive-employee count, the concept lists filtered by cargo
 * or by user, and savings with their detail rows.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioNominaTests
    {
        private readonly RepositorioNomina repositorio = new RepositorioNomina();

        /// <summary>
        /// Runs once for the class. "insert ignore" skips rows whose keys already exist, so
        /// repeated runs don't fail on the seed data. Concept 022 is the only seeded concept with
        /// modo 1 and is later read back as a Cargo. Concept 099 has estatus 0, and employee 1102
        /// has estatus 0 while 1101 has 1.
        /// </summary>
        static RepositorioNominaTests()
        {
            Db.execute("insert ignore into concepto_nomina (codigoConcepto,descripcion,descuentoSemanal,modo,esVacaciones,estatus) values " +
                "('001','SUELDO',0,0,0,1),('002','AJUSTE',0,0,0,1),('022','INFONAVIT',1,1,0,1),('030','VACACIONES',0,0,1,1),('099','BAJA',0,1,0,0)");
            Db.execute("insert ignore into empleado (idEmpleado,codigo,atiende,sueldo,ajuste,estatus,idSucursal) values (1101,'E1101','ANA',1500,100,1,11),(1102,'E1102','LUIS',900,0,0,11)");
        }

        /// <summary>
        /// Builds a payroll week starting at inicio and ending six days later, labelled "SEMANA "
        /// plus the day of the year, and saves it for branch 11. entityAdd must return a positive
        /// value, and the same object is returned for later lookups by its idNomina.
        /// </summary>
        private Nomina nuevaNomina(DateTime inicio)
        {
            Db.esperarNuevoId();
            var nomina = new Nomina { semana = "SEMANA " + inicio.DayOfYear, fechaInicio = inicio, fechaFin = inicio.AddDays(6), fechaBase = inicio, sucursal = new Sucursal { idSucursal = 11 },
                estatus = EstatusNomina.Preparada, identificador = 7, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "TEST" };
            Assert.True(repositorio.entityAdd(nomina, TipoConexion.DIRECTA) > 0);
            return nomina;
        }

        [Fact]
        public void nominaYMovimientosSeGuardanLeenModificanYEliminan()
        {
            var nomina = nuevaNomina(new DateTime(2031, 3, 3));
            // 3 March 2031 is day 31 + 28 + 3 = 62 of a non-leap year, which gives "SEMANA 62".
            Assert.Equal("SEMANA 62", repositorio.nominaPorId(nomina.idNomina, TipoConexion.Local).semana);
            // 5 March falls inside the 3–9 March week, so the lookup by date finds that same
            // payroll.
            Assert.Equal(nomina.idNomina, repositorio.nominaPorFecha(new DateTime(2031, 3, 5), 11, TipoConexion.Local).idNomina);
            Assert.Contains(repositorio.semanasNomina(11, 2031, TipoConexion.Local), x => x.idCatalogoGenerico == nomina.idNomina);

            var movimiento = new MovimientoNomina { nomina = nomina, empleado = new Empleado { idEmpleado = 1101 }, codigoConcepto = "022", fechaMovimiento = DateTime.Now, monto = 250,
                periodoSemanas = PeriodoSemanas.UNA, codigoModelo = "", usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "TEST" };
            long idMovimiento = repositorio.altaMovimientoNomina(movimiento, TipoConexion.DIRECTA);
            Assert.True(idMovimiento > 0);

            // Reading the movement back fills in the concept description and its mode from the
            // seeded concept 022.
            var leido = repositorio.movimientosNominaEmpleado(1101, nomina.idNomina, false, TipoConexion.Local).Single();
            Assert.Equal("INFONAVIT", leido.descripcionConcepto);
            Assert.Equal(TipoMovimientoFinanciero.Cargo, leido.modo);

            movimiento.monto = 300;
            repositorio.modificarMovimientoNomina(movimiento, TipoConexion.Local);
            Assert.Equal(300, repositorio.movimientosNominaPorId(idMovimiento, TipoConexion.Local).monto);
            // The movement is confirmed to belong to employee 1101 before it is deleted. After
            // deletion, the by-id lookup returns null.
            Assert.True(repositorio.movimientosNominaPorIds(idMovimiento, 1101, TipoConexion.Local));
            Assert.True(repositorio.eliminarMovimiento(idMovimiento, 1101, TipoConexion.Local));
            Assert.Null(repositorio.movimientosNominaPorId(idMovimiento, TipoConexion.Local));
        }

        [Fact]
        public void procesarNominaGeneraSueldoAjusteEInfonavitSoloSiSeProcesa()
        {
            var nomina = nuevaNomina(new DateTime(2031, 4, 7));
            nomina.usuarioModificacion = "TEST";
            nomina.empleados = new List<CatalogoEmpleado> { new CatalogoEmpleado { idEmpleado = 1101, sueldo = 1500, ajuste = 100, procesarInfonavit = false, montoInfonavit = 80 } };
            // With procesarInfonavit false only the salary (001) and adjustment (002) movements
            // are generated, even though montoInfonavit is set.
            Assert.True(repositorio.procesarNomina(nomina, TipoConexion.Local) > 0);
            Assert.Equal(new[] { "001", "002" }, repositorio.movimientosNominaEmpleado(1101, nomina.idNomina, true, TipoConexion.Local).Select(x => x.codigoConcepto));

            nomina.empleados[0].procesarInfonavit = true;
            // Processing again with the flag on adds 022 carrying montoInfonavit (80). The table
            // then holds 3 rows rather than 5, so the second run does not repeat 001 and 002.
            repositorio.procesarNomina(nomina, TipoConexion.Local);
            var movimientos = repositorio.movimientosNominaEmpleado(1101, nomina.idNomina, true, TipoConexion.Local);
            Assert.Equal(new[] { "001", "002", "022" }, movimientos.Select(x => x.codigoConcepto));
            Assert.Equal(80, movimientos.Last().monto);
            Assert.Equal(3, repositorio.tablaMovimientosNomina(nomina.idNomina, -1, TipoConexion.Local).Rows.Count);
            // The same week is expected in the list when the second flag is false and absent when
            // it is true.
            Assert.Contains(repositorio.listaNomina(11, false, 7, 2031, TipoConexion.Local), x => x.idNomina == nomina.idNomina);
            Assert.DoesNotContain(repositorio.listaNomina(11, true, 7, 2031, TipoConexion.Local), x => x.idNomina == nomina.idNomina);
        }

        [Fact]
        public void validarEmpleadosInactivosCuentaSoloLosInactivosConMovimientos()
        {
            var nomina = nuevaNomina(new DateTime(2031, 5, 5));
            nomina.empleados = new List<CatalogoEmpleado> { new CatalogoEmpleado { idEmpleado = 1101, sueldo = 1 } };
            repositorio.procesarNomina(nomina, TipoConexion.Local);
            // Employee 1101 is active (estatus 1 in the seed), so no inactive employee has
            // movements yet.
            Assert.Equal(0, repositorio.validarEmpledosInactivosEnMovimientos(nomina.idNomina, TipoConexion.Local));
            nomina.empleados = new List<CatalogoEmpleado> { new CatalogoEmpleado { idEmpleado = 1102, sueldo = 1 } };
            Db.esperarNuevoId();
            repositorio.procesarNomina(nomina, TipoConexion.Local);
            // Processing 1102, who is seeded with estatus 0, raises the count to 1 while 1101's
            // rows remain. Only inactive employees with movements are counted.
            Assert.Equal(1, repositorio.validarEmpledosInactivosEnMovimientos(nomina.idNomina, TipoConexion.Local));
        }

        [Fact]
        public void listaConceptosFiltraCargosYConceptosDelUsuario()
        {
            var todos = repositorio.listaConceptosNomina(true, false, null);
            // The first entry is a "SELECCIONE..." placeholder, and descriptions are built as
            // code, hyphen, description. Concept 099 is left out.
            Assert.Equal("SELECCIONE...", todos[0].descripcion);
            Assert.Contains(todos, x => x.descripcion == "001-SUELDO");
            Assert.DoesNotContain(todos, x => x.codigoConcepto == "099");
            // With the second flag set, only concepts whose mode is Cargo come back.
            Assert.All(repositorio.listaConceptosNomina(false, true, null), x => Assert.Equal(TipoMovimientoFinanciero.Cargo, x.modo));

            Db.execute("insert into usuario_concepto (usuario,codigoConcepto) values ('NOMINA11','002')");
            var conceptos = repositorio.conceptosUsuario("NOMINA11");
            // Passing the user's concept list limits the result to those codes, here just 002, and
            // the placeholder is not included.
            Assert.Equal(new[] { "002" }, repositorio.listaConceptosNomina(false, false, conceptos).Select(x => x.codigoConcepto));
            // 030 is the only seeded concept with esVacaciones = 1. It follows a "000" entry.
            Assert.Equal(new[] { "000", "030" }, repositorio.listaConceptosVacaciones().Select(x => x.codigoConcepto));
        }

        [Fact]
        public void ahorroSeGuardaConDetallesYSePuedeActualizarSoloElEstatus()
        {
            var ahorro = new Ahorro { empleado = new Empleado { idEmpleado = 1101 }, sucursal = new Sucursal { idSucursal = 11 }, fechaInicio = DateTime.Today, fechaUltimoMovimiento = DateTime.Today,
                inicioOmision = DateTime.Today, finOmision = DateTime.Today, montoAhorro = 100, montoAhorrado = 0, autoriza = "JEFE", comentarios = "", estatus = (EstatusAhorro)1,
                usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "TEST" };
            // Saving fills ahorro.idAhorro, which the detail row and the later lookups use.
            repositorio.guardaAhorro(ahorro, TipoConexion.DIRECTA);
            var nomina = nuevaNomina(new DateTime(2031, 6, 2));
            repositorio.guardarDetalleAhorro(new DetalleAhorro { idAhorro = ahorro.idAhorro, montoInicial = 0, montoAhorro = 100, montoFinal = 100, nomina = nomina,
                usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, comentarios = "" }, TipoConexion.DIRECTA);

            var leido = repositorio.obtenerAhorro(ahorro.idAhorro, TipoConexion.Local);
            // The employee text combines the employee's codigo and atiende as "E1101 - ANA".
            Assert.Equal("E1101 - ANA", leido.empleadoStr);
            Assert.Equal(100, leido.detalles.Single().montoFinal);
            Assert.Equal(100, repositorio.obtenerDetalleAhorro(new DetalleAhorro { idAhorro = ahorro.idAhorro, nomina = nomina }, TipoConexion.Local).montoAhorro);

            ahorro.estatus = (EstatusAhorro)2;
            ahorro.montoAhorro = 999;
            ahorro.actualizarSoloEstatus = true;
            // With actualizarSoloEstatus set, only the status is written. The changed montoAhorro
            // of 999 is ignored, and 100 is read back.
            repositorio.actualizarAhorro(ahorro, TipoConexion.Local);
            leido = repositorio.buscarAhorros(1101, 11, TipoConexion.Local).Single(x => x.idAhorro == ahorro.idAhorro);
            Assert.Equal((EstatusAhorro)2, leido.estatus);
            Assert.Equal(100, leido.montoAhorro);
        }
    }
}
