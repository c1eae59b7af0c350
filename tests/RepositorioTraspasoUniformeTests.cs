/*
 * Tests the uniform transfer repository through a helper that saves a two-uniform transfer from
 * sucursal 6611 to 6612 on the Normal connection. The tests follow it through search, printing,
 * trip flow updates, trip replication, driver assignment, order validation and cancellation. The
 * static constructor deletes rows with origin 6611 and inserts one product and two uniforms, one
 * linked to that product and one to product 0. The code and weight assertions rely on that data.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioTraspasoUniformeTests
    {
        private readonly RepositorioTraspasoUniforme repositorio = new RepositorioTraspasoUniforme();

        static RepositorioTraspasoUniformeTests()
        {
            Db.execute("delete from traspaso_uniforme where idSucursalOrigen=6611"); // las filas de una corrida anterior
            Db.execute("insert ignore into producto (idProducto,codigoInterno,descripcion,productoReferencia,cantidadVenta,peso) values (660021,'I6-PU','PRODUCTO UNIFORME I6',660021,1,0.3)");
            Db.execute("insert ignore into uniforme (idUniforme,codigo,descripcion,costo,idProducto) values (6600021,'I6-PLAYERA','PLAYERA I6',100,660021),(6600022,'I6-CHALECO','CHALECO I6',200,0)");
        }

        private TraspasoDTO guardar(int numeroOrden)
        {
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 6611 };
            Db.esperarNuevoId();
            var traspaso = new TraspasoUniforme { numeroOrden = numeroOrden, sucursalOrigen = new Sucursal { idSucursal = 6611 }, sucursalDestino = new Sucursal { idSucursal = 6612 },
                estatus = EstatusVentas.ACTIVO, monto = 400, total = 400, usuarioCreacion = "I6", fechaCreacion = DateTime.Now,
                productosTraspaso = new List<UniformeTraspaso> { new UniformeTraspaso { idUniforme = 6600021, cantidad = 2, precio = 100, importe = 200, total = 200 },
                                                                 new UniformeTraspaso { idUniforme = 6600022, cantidad = 1, precio = 200, importe = 200, total = 200 } } };
            // The returned DTO must carry both a positive idTraspaso and a positive consecutivo.
            var dto = repositorio.guardar(traspaso, TipoConexion.Normal);
            Assert.True(dto.idTraspaso > 0 && dto.consecutivo > 0);
            dto.numeroViaje = 1;
            return dto;
        }

        [Fact]
        public void traspasoDeUniformesSeGuardaImprimeRecorreSuFlujoYSeCancela()
        {
            var dto = guardar(66101);
            var traspaso = repositorio.buscar(dto, TipoConexion.Normal);
            Assert.Equal(dto.consecutivo, traspaso.consecutivo);
            // Lines read back in order with their uniform codes. The first line's peso, 0.3, comes
            // from its linked product.
            Assert.Equal(new[] { "I6-PLAYERA", "I6-CHALECO" }, traspaso.productosTraspaso.ConvertAll(x => x.codigoInterno));
            Assert.Equal(0.3, traspaso.productosTraspaso[0].peso);
            // A new uniform transfer's trip starts at INICIADO, where a saved traspaso starts at
            // GUARDADO.
            Assert.Equal(FlujoPedido.INICIADO, traspaso.flujo.estatus);
            // A search by consecutivo and trip number alone finds the same transfer, with its id
            // in idTraspasoUniforme.
            Assert.Equal(dto.idTraspaso, repositorio.buscar(new TraspasoDTO { consecutivo = dto.consecutivo, numeroViaje = 1 }, TipoConexion.Normal).idTraspasoUniforme);

            // Printing an ACTIVO transfer counts one print and moves the trip flujo to IMPRESO.
            repositorio.actualizarNumeroImpresion(dto.idTraspaso, "IMPRESORA I6", EstatusVentas.ACTIVO);
            traspaso = repositorio.buscar(dto, TipoConexion.Normal);
            Assert.Equal(1, traspaso.numeroImpresion);
            Assert.Equal(FlujoPedido.IMPRESO, traspaso.flujo.estatus);

            // Moving trip 1 to RUTA stores the driver, checker and truck, along with the truck's
            // costoViaje, on the flow. The departure note reads back upper-cased.
            repositorio.updateFlujoTraspaso(new FlujoTraspasoUniforme { idTraspasoUniforme = dto.idTraspaso, numeroViaje = 1, estatus = FlujoPedido.RUTA, observacionSalida = "sale",
                chofer = new Empleado { idEmpleado = 61 }, checador = new Empleado { idEmpleado = 62 }, camion = new Camion { idCamion = 63, costoViaje = 90 } }, TipoConexion.Normal);
            var flujo = repositorio.obtenerFlujoTraspaso(dto.idTraspaso, 1, TipoConexion.Normal);
            Assert.Equal(FlujoPedido.RUTA, flujo.estatus);
            Assert.Equal(63, flujo.camion.idCamion);
            Assert.Equal(90, flujo.costoViaje);
            Assert.Equal("SALE", flujo.observacionSalida);

            // replicarFlujo with false and trip number 3 makes 3 the current trip count and yields
            // 3 flow rows. regresarFlujoTraspasos then sets trip 3 back to PROCESO and returns 1.
            repositorio.replicarFlujo(new FlujoTraspasoUniforme { idTraspasoUniforme = dto.idTraspaso, numeroViaje = 3 }, false, TipoConexion.Normal);
            Assert.Equal(3, repositorio.numeroViajesActual(dto.idTraspaso, TipoConexion.Normal));
            Assert.Equal(3, repositorio.obtenerFlujosTraspaso(dto.idTraspaso, TipoConexion.Normal).Count);
            Assert.Equal(1, repositorio.regresarFlujoTraspasos(dto.idTraspaso, FlujoPedido.PROCESO, 3, TipoConexion.Normal));
            Assert.Equal(FlujoPedido.PROCESO, repositorio.obtenerFlujoTraspaso(dto.idTraspaso, 3, TipoConexion.Normal).estatus);

            Assert.Equal(1, repositorio.asignarChofer(new TraspasoUniforme { idTraspasoUniforme = dto.idTraspaso, chofer = new Empleado { idEmpleado = 61 }, camion = new Camion { idCamion = 63 } }, TipoConexion.Normal));
            Assert.Equal(61, repositorio.buscar(dto, TipoConexion.Normal).chofer.idEmpleado);

            // validarOrden returns the consecutivo for order 66101 and destination 6612 until the
            // transfer is cancelled, then 0.
            Assert.Equal(dto.consecutivo, repositorio.validarOrden(66101, 6612));
            repositorio.cancelar(new TraspasoUniforme { idTraspasoUniforme = dto.idTraspaso, estatus = EstatusVentas.CANCELADO, motivoCancelacion = "PRUEBA", usuarioCancelacion = "I6", fechaCancelacion = DateTime.Now });
            Assert.Equal(0, repositorio.validarOrden(66101, 6612));
        }

        [Fact]
        public void soloLaImpresionDeUnTraspasoActivoMarcaElFlujoImpreso()
        {
            var dto = guardar(66102);
            // Printing with CANCELADO still marks the transfer printed but leaves the trip at
            // INICIADO.
            repositorio.actualizarNumeroImpresion(dto.idTraspaso, "IMPRESORA I6", EstatusVentas.CANCELADO);
            var traspaso = repositorio.buscar(dto, TipoConexion.Normal);
            Assert.True(traspaso.impreso);
            Assert.Equal(FlujoPedido.INICIADO, traspaso.flujo.estatus);
            // A board search (vieneDeTablero) from another sucursal, 6619, returns null.
            Assert.Null(repositorio.buscar(new TraspasoDTO { idTraspaso = dto.idTraspaso, vieneDeTablero = true, idSucursal = 6619 }, TipoConexion.Normal));
        }
    }
}
