/*
 * Tests the cash-withdrawal repository on the Local and GENERAL connections. The helpers build a
 * daily cash record and a withdrawal for branch 1, each keyed by identificador and user. The first
 * test follows one running balance: it opens with 1000, adds 250 to reach 1250, and withdraws 400
 * to leave 850. It then checks the print count and the income history. The other tests check that
 * a withdrawal with no daily record is refused and how entityAdd assigns ids on each connection.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioRetiroTests
    {
        /// <summary>
        /// montoActual is the opening amount, and descripcion labels the income entry that
        /// detallesIngresos reports.
        /// </summary>
        static RetiroDiario diario(int identificador, string usuario) => new RetiroDiario
        {
            identificador = identificador, sucursal = new Sucursal { idSucursal = 1 }, usuarioReportar = usuario, usuarioCreacion = usuario,
            fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, montoActual = 1000, descripcion = "FONDO"
        };

        static Retiro retiro(int identificador, string usuario, double monto) => new Retiro
        {
            identificador = identificador, sucursal = new Sucursal { idSucursal = 1 }, usuarioReportar = usuario, usuarioAutoriza = "gerente8",
            montoRetirado = monto, fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now
        };

        [Fact]
        public void registraIngresosRetirosEImpresionDelDia()
        {
            var repositorio = new RepositorioRetiro();
            var nuevo = repositorio.guardarRetiroDiario(diario(880201, "caja8"), TipoConexion.Local);
            Assert.Equal(1000, nuevo.montoActual);
            var aumento = diario(880201, "caja8");
            aumento.montoAumentar = 250;
            aumento.descripcion = "VENTA";
            // The same identificador and user with montoAumentar 250 adds to the existing record,
            // giving 1000 + 250 = 1250, instead of starting a new one at 1000.
            var actualizado = repositorio.guardarRetiroDiario(aumento, TipoConexion.Local);
            Assert.Equal(1250, actualizado.montoActual);
            Assert.Equal(250, actualizado.montoAumentar);

            // After this withdrawal the daily record reads 1250 − 400 = 850, with montoRetirado
            // 400.
            int consecutivo = repositorio.guardarRetiro(retiro(880201, "caja8", 400), TipoConexion.Local);
            Assert.True(consecutivo > 0);
            var buscado = repositorio.buscarRetiroDiario(diario(880201, "caja8"), TipoConexion.Local);
            Assert.Equal(850, buscado.montoActual);
            Assert.Equal(400, buscado.montoRetirado);

            var retiroGuardado = repositorio.buscarRetirosDiarios(diario(880201, "caja8"), TipoConexion.Local).Single();
            Assert.Equal(consecutivo, retiroGuardado.consecutivo);
            // usuarioAutoriza was saved as "gerente8" and reads back upper-cased.
            Assert.Equal("GERENTE8", retiroGuardado.usuarioAutoriza);
            retiroGuardado.impresora = "TICKETS";
            // Setting impresora is enough for one updated row, and the first print leaves
            // numeroImpresion at 1.
            Assert.Equal(1, repositorio.actualizarNumeroImpresion(retiroGuardado, TipoConexion.Local));
            Assert.Equal(1, repositorio.buscarRetirosDiarios(diario(880201, "caja8"), TipoConexion.Local).Single().numeroImpresion);

            // Rows come newest first. montoNuevo is the balance after each entry, returned as
            // double: 1250 after VENTA and 1000 after FONDO.
            var ingresos = repositorio.detallesIngresos(880201, "caja8", TipoConexion.Local);
            Assert.Equal(new object[] { "VENTA", 1250.0, "FONDO", 1000.0 },
                new[] { ingresos.Rows[0]["descripcion"], ingresos.Rows[0]["montoNuevo"], ingresos.Rows[1]["descripcion"], ingresos.Rows[1]["montoNuevo"] });
        }

        [Fact]
        public void sinRetiroDiarioElRetiroNoSeRegistra()
        {
            // No daily record exists for 880202, so guardarRetiro returns 0 instead of a
            // consecutive number.
            Assert.Equal(0, new RepositorioRetiro().guardarRetiro(retiro(880202, "caja8", 100), TipoConexion.Local));
        }

        [Fact]
        public void entityAddGeneraElIdSoloEnLaConexionGeneral()
        {
            var repositorio = new RepositorioRetiro();
            long generado = repositorio.entityAdd(retiro(880203, "caja8", 10), TipoConexion.GENERAL);
            Assert.StartsWith("33", generado.ToString());
            repositorio.entityAdd(retiro(880204, "caja9", 10), TipoConexion.GENERAL);
            // caja9 gets its own counter in secuencia, keyed by folio, branch and user.
            Assert.Equal(1, Convert.ToInt32(Db.scalar("select consecutivo from secuencia where idFolio='RETIRO' and idSucursal=1 and usuario='caja9'")));
            var conId = retiro(880203, "caja8", 20);
            conId.idRetiro = 880203;
            // On Local, an id already set on the object is kept and returned.
            Assert.Equal(880203, repositorio.entityAdd(conId, TipoConexion.Local));
            // Both withdrawals for 880203 and caja8 are listed, the one added over GENERAL and the
            // one added over Local.
            Assert.Equal(2, repositorio.buscarRetirosDiarios(diario(880203, "caja8"), TipoConexion.Local).Count());
        }
    }
}
