/*
 * Tests the traspaso repository through a helper that saves a two-product transfer from sucursal
 * 6601 to 6602 on the LOCAL connection. Each test then drives the saved transfer through search,
 * printing, its per-trip flujo records, driver assignment, order validation and cancellation. The
 * static constructor runs once for the class. It deletes transfers with origin 6601 and inserts
 * the two products if absent, so the code and weight assertions have known data.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioTraspasoTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own repository.
        /// </summary>
        private readonly RepositorioTraspaso repositorio = new RepositorioTraspaso();

        static RepositorioTraspasoTests()
        {
            Db.execute("delete from traspaso where idSucursalOrigen=6601"); // las filas de una corrida anterior
            Db.execute("insert ignore into producto (idProducto,codigoInterno,descripcion,productoReferencia,cantidadVenta,peso) values (660001,'I6-A','TUBO I6',660001,1,2.5),(660002,'I6-B','CODO I6',660001,1,0.5)");
        }

        /// <summary>
        /// Saves a transfer with the given order number, type (default 0) and status. numeroViaje
        /// is set to 1 on the returned DTO before tests pass it to buscar.
        /// </summary>
        private TraspasoDTO guardar(int numeroOrden, TipoTraspaso tipo = 0, EstatusVentas estatus = EstatusVentas.ACTIVO)
        {
            // The cached current sucursal is set to the origin before saving.
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 6601 };
            Db.esperarNuevoId();
            var traspaso = new Traspaso { numeroOrden = numeroOrden, sucursalOrigen = new Sucursal { idSucursal = 6601 }, sucursalDestino = new Sucursal { idSucursal = 6602 },
                estatus = estatus, monto = 30, total = 30, usuarioCreacion = "I6", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, tipo = tipo,
                productosTraspaso = new List<ProductoTraspaso> { new ProductoTraspaso { idProducto = 660001, cantidad = 2, precio = 10, importe = 20, total = 20 },
                                                                 new ProductoTraspaso { idProducto = 660002, cantidad = 1, precio = 10, importe = 10, total = 10 } } };
            var dto = repositorio.guardar(traspaso, TipoConexion.LOCAL);
            Assert.True(dto.idTraspaso > 0);
            dto.numeroViaje = 1;
            return dto;
        }

        [Fact]
        public void traspasoSeGuardaImprimeAvanzaSuFlujoYSeCancela()
        {
            var dto = guardar(66001);
            var traspaso = repositorio.buscar(dto, TipoConexion.LOCAL);
            Assert.Equal(dto.consecutivo, traspaso.consecutivo);
            Assert.Equal(6602, traspaso.sucursalDestino.idSucursal);
            // Products come back in insertion order, with codigoInterno and peso taken from the
            // producto rows.
            Assert.Equal(new[] { "I6-A", "I6-B" }, traspaso.productosTraspaso.ConvertAll(x => x.codigoInterno));
            Assert.Equal(2.5, traspaso.productosTraspaso[0].peso);
            // A freshly saved transfer has one trip, and its flujo status is GUARDADO.
            Assert.Equal(FlujoPedido.GUARDADO, traspaso.flujo.estatus);
            Assert.Equal(1, traspaso.numeroDeViajes);

            // Printing with flujo GUARDADO on trip 1 marks the transfer printed, counts one print
            // and moves the trip to GENERADO.
            repositorio.actualizarNumeroImpresion(dto.idTraspaso, "IMPRESORA I6", FlujoPedido.GUARDADO, 1);
            traspaso = repositorio.buscar(dto, TipoConexion.LOCAL);
            Assert.True(traspaso.impreso);
            Assert.Equal(1, traspaso.numeroImpresion);
            Assert.Equal(FlujoPedido.GENERADO, traspaso.flujo.estatus);

            // updateFlujoTraspaso stores the assigned area on trip 1. regresarFlujoTraspasos then
            // sets that trip back to GENERADO and returns 1.
            var flujo = repositorio.updateFlujoTraspaso(new FlujoTraspaso { idTraspaso = dto.idTraspaso, numeroViaje = 1, estatus = FlujoPedido.PROCESO, areaAsignada = 7 }, TipoConexion.LOCAL);
            Assert.Equal(7, repositorio.obtenerFlujoTraspaso(dto.idTraspaso, 1, TipoConexion.LOCAL).areaAsignada);
            Assert.Equal(1, repositorio.regresarFlujoTraspasos(dto.idTraspaso, FlujoPedido.GENERADO, 1, TipoConexion.LOCAL));
            Assert.Equal(FlujoPedido.GENERADO, repositorio.obtenerFlujoTraspaso(dto.idTraspaso, 1, TipoConexion.LOCAL).estatus);

            // asignarChofer writes the driver and truck and returns 1. buscar then shows the
            // driver.
            Assert.Equal(1, repositorio.asignarChofer(new Traspaso { idTraspaso = dto.idTraspaso, chofer = new Empleado { idEmpleado = 66 }, camion = new Camion { idCamion = 6 } }, TipoConexion.LOCAL));
            Assert.Equal(66, repositorio.buscar(dto, TipoConexion.LOCAL).chofer.idEmpleado);

            // While the transfer is active, validarOrden returns its consecutivo for order 66001
            // and destination 6602. After cancellation it returns 0.
            Assert.Equal(dto.consecutivo, repositorio.validarOrden(66001, 6602));
            repositorio.cancelar(new Traspaso { idTraspaso = dto.idTraspaso, estatus = EstatusVentas.CANCELADA, motivoCancelacion = "PRUEBA", usuarioCancelacion = "I6", fechaCancelacion = DateTime.Now });
            Assert.Equal(EstatusVentas.CANCELADA, repositorio.buscar(dto, TipoConexion.LOCAL).estatus);
            Assert.Equal(0, repositorio.validarOrden(66001, 6602));
        }

        [Fact]
        public void viajesReplicadosCuentanLosEntregadosEnElTraspaso()
        {
            var dto = guardar(66002);
            // replicarFlujo with true adds trip 2. The current trip count becomes 2, and the flow
            // list shows the types VIAJE NORMAL then FALTANTE.
            repositorio.replicarFlujo(new FlujoTraspaso { idTraspaso = dto.idTraspaso, numeroViaje = 2 }, true, TipoConexion.LOCAL);
            Assert.Equal(2, repositorio.numeroViajesActual(dto.idTraspaso, TipoConexion.LOCAL));
            var flujos = repositorio.obtenerFlujosTraspaso(dto.idTraspaso, TipoConexion.LOCAL);
            Assert.Equal(new[] { "VIAJE NORMAL", "FALTANTE" }, flujos.ConvertAll(x => x.tipoViaje));

            // Marking trip 2 ENTREGADO leaves trip 1 pending, so the summary reads one delivered
            // and one pending and the color is yellow. The delivery note is stored upper-cased.
            repositorio.updateFlujoTraspaso(new FlujoTraspaso { idTraspaso = dto.idTraspaso, numeroViaje = 2, estatus = FlujoPedido.ENTREGADO, observacionEntrega = "ok" }, TipoConexion.LOCAL);
            var traspaso = repositorio.buscar(dto, TipoConexion.LOCAL);
            Assert.Equal(2, traspaso.numeroDeViajes);
            Assert.Equal(" - [ 1 entregados 1 pendientes ]", traspaso.viajesEntregados);
            Assert.Equal(Color.Yellow, traspaso.colorEntregados);
            Assert.Equal("OK", repositorio.obtenerFlujoTraspaso(dto.idTraspaso, 2, TipoConexion.LOCAL).observacionEntrega);
        }

        [Fact]
        public void buscarDistingueTipoNumeroDeOrdenYConsecutivo()
        {
            // A REGRESO transfer is found by consecutivo with its type, or by order number with
            // origin sucursal and type. It is not found by idTraspaso alone or with another
            // sucursal.
            var regreso = guardar(66003, TipoTraspaso.REGRESO);
            Assert.NotNull(repositorio.buscar(new TraspasoDTO { consecutivo = regreso.consecutivo, tipo = TipoTraspaso.REGRESO }, TipoConexion.LOCAL));
            Assert.Null(repositorio.buscar(new TraspasoDTO { idTraspaso = regreso.idTraspaso }, TipoConexion.LOCAL));
            Assert.Equal(regreso.idTraspaso, repositorio.buscar(new TraspasoDTO { numeroOrden = 66003, idSucursal = 6601, tipo = TipoTraspaso.REGRESO }, TipoConexion.LOCAL).idTraspaso);
            Assert.Null(repositorio.buscar(new TraspasoDTO { numeroOrden = 66003, idSucursal = 6609, tipo = TipoTraspaso.REGRESO }, TipoConexion.LOCAL));

            // A transfer saved as CANCELADA starts with its trip flujo already CANCELADO.
            var cancelado = guardar(66004, estatus: EstatusVentas.CANCELADA);
            Assert.Equal(FlujoPedido.CANCELADO, repositorio.obtenerFlujoTraspaso(cancelado.idTraspaso, 1, TipoConexion.LOCAL).estatus);
        }
    }
}
