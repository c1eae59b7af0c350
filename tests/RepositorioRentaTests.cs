/*
 * Runs the rent repository against the database reached through Db. Each test builds a rent with
 * renta(), saves or registers it, then re-reads it through buscar to check what was stored and the
 * flujo_remision row that goes with it. The constructor seeds a product and sets the static
 * current branch before every test, because xUnit creates a new instance for each test. The tests
 * expect TipoConexion.LOCAL and TipoConexion.Local to behave differently, so the member passed in
 * each call matters.
 */
using Common.Cache;
using Common.Catalogs;
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioRentaTests
    {
        /// <summary>
        /// insert ignore keeps the product seed repeatable across runs. sucursalActual is static,
        /// so every test in the process sees branch 886, the same branch renta() uses.
        /// </summary>
        public RepositorioRentaTests()
        {
            Db.execute("insert ignore into producto (idProducto,codigoInterno,descripcion) values (880601,'REN-1','ANDAMIO TUBULAR')");
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 886 };
        }

        /// <summary>
        /// Returns a fresh unsaved rent on each call, so tests never share a mutated instance. The
        /// single line matches the header: 4 × 100 = 400 amount, 64 tax, 464 total. It points at
        /// product 880601, which the constructor seeds.
        /// </summary>
        static Renta renta() => new Renta
        {
            dias = 7, secciones = 4, tipo = new CatalogoTipoRemision { idTipo = 1 }, cliente = new Cliente { idCliente = 880602 }, domicilio = new Domicilio { idDomicilio = 880603 },
            fechaInicio = DateTime.Today, fechaFin = DateTime.Today.AddDays(7), sucursal = new Sucursal { idSucursal = 886 }, recibe = "OBRA NORTE", monto = 400, iva = 64, total = 464,
            atiende = "RENTAS8", usuarioCreacion = "RENTAS8", fechaCreacion = DateTime.Now,
            productosRenta = new List<ProductoRenta> { new ProductoRenta { idProducto = 880601, cantidad = 4, precio = 100, importe = 400, iva = 64, subtotal = 400, total = 464 } }
        };

        /// <summary>
        /// Takes one rent through save, find by consecutivo, print, pay, undo the payment and
        /// cancel, in that order. Each step re-reads through buscar so the asserts check persisted
        /// data.
        /// </summary>
        [Fact]
        public void guardaBuscaImprimePagaYCancelaUnaRenta()
        {
            var repositorio = new RepositorioRenta();
            RentaDTO guardada = repositorio.guardar(renta(), TipoConexion.LOCAL);
            Assert.StartsWith("35", guardada.idRenta.ToString());
            Assert.Equal(EstatusVentas.Guardado, guardada.estatus);

            // A lookup by consecutivo alone must return the same rent with its product code joined
            // in and a flujo already in Guardado.
            var buscada = repositorio.buscar(new RentaDTO { consecutivo = guardada.consecutivo }, TipoConexion.LOCAL);
            Assert.Equal(guardada.idRenta, buscada.idRenta);
            Assert.Equal("OBRA NORTE", buscada.recibe);
            Assert.Equal("REN-1", buscada.productosRenta.Single().codigoInterno);
            Assert.Equal(FlujoPedido.Guardado, buscada.flujo.estatus);

            // After printing, the rent reads as printed once, the flujo is Impreso, and the
            // printer name is checked directly in flujo_remision.
            repositorio.actualizarNumeroImpresion(guardada.idRenta, "LASER8", EstatusVentas.Guardado);
            var impresa = repositorio.buscar(new RentaDTO { idRenta = guardada.idRenta }, TipoConexion.LOCAL);
            Assert.True(impresa.impreso);
            Assert.Equal(1, impresa.numeroImpresion);
            Assert.Equal(FlujoPedido.Impreso, impresa.flujo.estatus);
            Assert.Equal("LASER8", Db.scalar($"select impresora from flujo_remision where idRemision={guardada.idRenta}"));

            // Paying records branch 887, and PagoCancelado clears pagado again. No test saves
            // 880600, so pagar is expected to return false for it.
            Assert.True(repositorio.pagar(guardada.idRenta, "CAJA8", 887, EstatusVentas.ACTIVO, TipoConexion.LOCAL));
            var pagada = repositorio.buscar(new RentaDTO { idRenta = guardada.idRenta }, TipoConexion.LOCAL);
            Assert.True(pagada.pagado);
            Assert.Equal(887, pagada.sucursalPago.idSucursal);
            Assert.True(repositorio.pagar(guardada.idRenta, "CAJA8", 887, EstatusVentas.PagoCancelado, TipoConexion.LOCAL));
            Assert.False(repositorio.buscar(new RentaDTO { idRenta = guardada.idRenta }, TipoConexion.LOCAL).pagado);
            Assert.False(repositorio.pagar(880600, "CAJA8", 887, EstatusVentas.ACTIVO, TipoConexion.LOCAL));

            // cancelar receives the DTO read after payment with its cancel fields changed, and
            // returns the rent id.
            pagada.estatus = EstatusVentas.Cancelado;
            pagada.motivoCancelacion = "CLIENTE DESISTE";
            pagada.usuarioCancelacion = "RENTAS8";
            Assert.Equal(guardada.idRenta, repositorio.cancelar(pagada, TipoConexion.LOCAL));
            var cancelada = repositorio.buscar(new RentaDTO { idRenta = guardada.idRenta }, TipoConexion.LOCAL);
            Assert.Equal(EstatusVentas.Cancelado, cancelada.estatus);
            Assert.Equal("CLIENTE DESISTE", cancelada.motivoCancelacion);
        }

        [Fact]
        public void elFlujoAvanzaConLosDatosDeCadaPaso()
        {
            var repositorio = new RepositorioRenta();
            var guardada = repositorio.guardar(renta(), TipoConexion.LOCAL);
            var flujo = repositorio.updateFlujoPedido(new FlujoRemision { idRemision = guardada.idRenta, numeroViaje = 1, estatus = FlujoPedido.Ruta, observacionSalida = "sale temprano",
                chofer = new Empleado { idEmpleado = 880604 }, checador = new Empleado { idEmpleado = 880605 }, camion = new Camion { idCamion = 880606, costoViaje = 150 } }, TipoConexion.LOCAL);
            // No fechaRuta is sent, yet today's date comes back. Only .Date is compared because
            // the time of day differs.
            Assert.Equal(DateTime.Today, flujo.fechaRuta.Date);
            var leido = repositorio.buscar(new RentaDTO { idRenta = guardada.idRenta }, TipoConexion.LOCAL).flujo;
            Assert.Equal(FlujoPedido.Ruta, leido.estatus);
            // The note was sent as "sale temprano" and is expected back in upper case.
            Assert.Equal("SALE TEMPRANO", leido.observacionSalida);
            Assert.Equal(880606, leido.camion.idCamion);
            Assert.Equal(880604, leido.chofer.idEmpleado);

            repositorio.updateFlujoPedido(new FlujoRemision { idRemision = guardada.idRenta, numeroViaje = 1, estatus = FlujoPedido.NoEntregado, fechaNoEntregado = DateTime.Today,
                usuarioNoEntregado = "CHOFER8", observacionNoEntregado = "CERRADO" }, TipoConexion.LOCAL);
            leido = repositorio.buscar(new RentaDTO { idRenta = guardada.idRenta }, TipoConexion.LOCAL).flujo;
            Assert.Equal(FlujoPedido.NoEntregado, leido.estatus);
            Assert.Equal("CERRADO", leido.observacionNoEntregado);
        }

        [Fact]
        public void registrarFlujoDeUnaRentaCanceladaYSoloUnaVez()
        {
            var repositorio = new RepositorioRenta();
            var cancelada = renta();
            // The id is set by hand, so no save happens before registrarFlujo. The second call
            // returning null shows a flujo is created only once per rent.
            cancelada.idRenta = 880607;
            cancelada.estatus = EstatusVentas.Cancelado;
            cancelada.motivoCancelacion = "ERROR DE CAPTURA";
            cancelada.fechaCancelacion = DateTime.Today;
            var flujo = repositorio.registrarFlujo(cancelada, TipoConexion.LOCAL);
            Assert.Equal(FlujoPedido.Cancelado, flujo.estatus);
            Assert.Equal("ERROR DE CAPTURA", flujo.motivoCancelacion);
            Assert.Equal(DateTime.Today, flujo.fechaCancelado);
            Assert.Null(repositorio.registrarFlujo(cancelada, TipoConexion.LOCAL));
        }

        [Fact]
        public void fueraDeLaConexionLocalSeGuardaConSuIdYSinConsecutivoNoHayFlujo()
        {
            var repositorio = new RepositorioRenta();
            var sinConsecutivo = renta();
            sinConsecutivo.idRenta = 880608;
            // The rent has an idRenta but no consecutivo. guardar returns null and writes neither
            // product lines nor a flujo, yet buscar below still finds the rent.
            Assert.Null(repositorio.guardar(sinConsecutivo, TipoConexion.Local));
            Assert.Equal(0L, Db.scalar("select count(*) from producto_renta where idRenta=880608"));
            Assert.Equal(0L, Db.scalar("select count(*) from flujo_remision where idRemision=880608"));

            var copia = repositorio.buscar(new RentaDTO { idRenta = 880608 }, TipoConexion.Local);
            // Re-saving under 880609 with consecutivo 8 returns the DTO, and a repeat save returns
            // null. The query expects sucursalPago 0 and exactly one flujo, giving "0 1".
            copia.idRenta = 880609;
            copia.consecutivo = 8;
            Assert.Equal(880609, repositorio.guardar(copia, TipoConexion.Local).idRenta);
            Assert.Null(repositorio.guardar(copia, TipoConexion.Local));
            Assert.Equal("0 1", Db.scalar("select concat(r.sucursalPago,' ',count(*)) from renta r join flujo_remision f on f.idRemision=r.idRenta where r.idRenta=880609"));
        }
    }
}
