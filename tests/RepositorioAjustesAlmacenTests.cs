/*
 * Integration tests for RepositorioAjustesAlmacen that check two things for each kind of movement:
 * how it changes existencia in producto_sucursal for branch 55, and what row it logs in
 * ajustes_almacen. The static constructor inserts the shared products and sets the session user
 * once for the class. Each test then calls one guardarMovimientos method and reads back the stock
 * and the latest log row through the two helpers. The tests cover manual adjustments, received
 * shipments, remisiones with modification and cancellation, tickets, reversed movements and the
 * once-only guard per element.
 */
using Common.Cache;
using Common.Catalogs;
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioAjustesAlmacenTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this field is fresh every time, while the
        /// products inserted by the static constructor are shared by all tests in the class.
        /// </summary>
        private readonly RepositorioAjustesAlmacen repositorio = new RepositorioAjustesAlmacen();

        static RepositorioAjustesAlmacenTests()
        {
            // 5501 caja de 12 piezas, 5502..5504 piezas, 5505 de la línea 104 (sin existencia), todos en la sucursal 55
            Db.execute("insert into producto (idProducto,codigoInterno,descripcion,cantidadVenta,idLinea,productoReferencia) values " +
                "(5501,'A5501','CAJA TORNILLOS',12,1,5501),(5502,'A5502','PINTURA',1,1,5502),(5503,'A5503','BROCHA',1,1,5503),(5504,'A5504','LIJA',1,1,5504),(5505,'A5505','FLETE',1,104,5505)");
            Db.execute("insert into producto_sucursal (idProducto,idSucursal,existencia) values (5501,55,0),(5502,55,20),(5503,55,10),(5504,55,5),(5505,55,7)");
            UsuarioLoginCache.idUsuario = 55;
        }

        /// <summary>
        /// Reads a product's stock at branch 55 and converts whatever numeric type the column
        /// returns to a double.
        /// </summary>
        private static double existencia(long idProducto) => Convert.ToDouble(Db.scalar($"select existencia from producto_sucursal where idProducto={idProducto} and idSucursal=55"));

        /// <summary>
        /// Returns the latest log row for the product at branch 55 as
        /// tipo|movimiento|cantidad|cantidadAnterior|cantidadPosterior|descripcion. The row with
        /// the highest idAjusteAlmacen counts as the latest.
        /// </summary>
        private static string ultimoAjuste(long idProducto) => Db.scalar($"select concat(tipo,'|',idCatalogoMovimiento,'|',cantidad,'|',cantidadAnterior,'|',cantidadPosterior,'|',descripcion) from ajustes_almacen where idProducto={idProducto} and idSucursal=55 order by idAjusteAlmacen desc limit 1").ToString();

        /// <summary>
        /// Builds and saves a manual adjustment at branch 55, then returns the consecutivo the
        /// repository wrote back onto the entity.
        /// </summary>
        private int ajuste(long idProducto, TipoAjuste tipo, double cantidad, double cantidadVenta, int idCatalogoMovimiento)
        {
            var ajustesAlmacen = new AjustesAlmacen { idProducto = idProducto, productoReferenciado = idProducto, idSucursal = 55, tipo = tipo, cantidad = cantidad, cantidadVenta = cantidadVenta,
                descripcion = "AJUSTE " + tipo, fecha = DateTime.Now, origen = OrigenAjuste.NINGUNO, idUsuario = 55, catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = idCatalogoMovimiento },
                identificador = 550101 };
            repositorio.guardarMovimientosAjustesAlmacen(ajustesAlmacen, TipoConexion.Local);
            return ajustesAlmacen.consecutivo;
        }

        [Fact]
        public void entradaYSalidaDeAjusteSumanEnLaExistencia()
        {
            // An entry of 2 with cantidadVenta 12 adds 2 × 12 = 24 pieces to a stock of 0. The
            // exit of 5 with cantidadVenta 1 then leaves 24 − 5 = 19.
            Assert.Equal(1, ajuste(5501, TipoAjuste.ENTRADA, 2, 12, 30));   // 2 cajas de 12 entran
            Assert.Equal(24.0, existencia(5501));
            Assert.Equal(2, ajuste(5501, TipoAjuste.SALIDA, 5, 1, 30));     // salen 5 piezas
            Assert.Equal(19.0, existencia(5501));
            // The same 19 is expected in producto.existencia, so the product table is updated
            // along with the branch row.
            Assert.Equal(19.0, Convert.ToDouble(Db.scalar("select existencia from producto where idProducto=5501")));
            // The log row records tipo 2 for SALIDA, the 5 pieces moved and the change from 24 to
            // 19.
            Assert.Equal("2|30|5|24|19|AJUSTE SALIDA", ultimoAjuste(5501));
        }

        [Fact]
        public void frenteRecibidoMueveLaExistenciaDeLaSucursalDestino()
        {
            Db.execute("insert into producto (idProducto,codigoInterno,descripcion,cantidadVenta,idLinea,productoReferencia) values (5506,'A5506','CINTA',1,1,5506); insert into producto_sucursal (idProducto,idSucursal,existencia) values (5506,55,8)");
            // The shipped line names branch 57, yet the stock that moves is at the destination
            // branch 55 taken from sucursalDestino.
            var envio = new Envio { idEnvio = 550006, tipo = TipoEnvio.Recibido, estatus = FlujoPedido.Entregado, sucursalDestino = new Sucursal { idSucursal = 55 }, remision = new Remision { consecutivo = 6, tipo = new CatalogoTipoRemision { idTipo = 1 } },
                productosEnvio = new List<ProductoRemision> { new ProductoRemision { idProducto = 5506, productoReferencia = 5506, idSucursal = 57, cantidadEnviar = 3, cantidadVenta = 1 } } };
            repositorio.guardarMovimientosFrente(envio, TipoEnvio.Recibido, TipoConexion.Local);
            // Receiving 3 takes the stock from 8 to 5. It is logged as a SALIDA whose description
            // is built from the remision consecutivo.
            Assert.Equal(5.0, existencia(5506));
            Assert.Equal("2|16|3|8|5|FRENTE RECIBIDO PEDIDO: 6", ultimoAjuste(5506));
        }

        [Fact]
        public void laLinea104NoTieneExistenciaYUnProductoSinSucursalNoSeMueve()
        {
            ajuste(5505, TipoAjuste.SALIDA, 3, 1, 31);
            Assert.Equal(7.0, existencia(5505));
            Assert.Equal("2|31|3|0|0|AJUSTE SALIDA", ultimoAjuste(5505));

            // Branch 56 has no producto_sucursal row for 5501, and the call writes no log row
            // there.
            var sinSucursal = new AjustesAlmacen { idProducto = 5501, productoReferenciado = 5501, idSucursal = 56, tipo = TipoAjuste.ENTRADA, cantidad = 1, cantidadVenta = 1, catalogoMovimientos = new CatalogoMovimientos { idCatalogoMovimiento = 31 } };
            repositorio.guardarMovimientosAjustesAlmacen(sinSucursal, TipoConexion.Local);
            Assert.Equal(0L, Convert.ToInt64(Db.scalar("select count(*) from ajustes_almacen where idSucursal=56")));
        }

        [Fact]
        public void remisionSacaLaModificacionRegresaLaDiferenciaYLaCancelacionDevuelveTodo()
        {
            var remision = new RemisionDTO { idRemision = 550001, consecutivo = 77, tipoRemision = new CatalogoTipoRemision { idTipo = 1, descripcion = "PEDIDO" }, estatus = EstatusVentas.ACTIVO };
            // Builds one line for product 5502 from the current and original quantities; all three
            // calls below reuse this shape.
            Func<double, double, ProductoRemision[]> productos = (cantidad, original) => new[] { new ProductoRemision { idProducto = 5502, productoReferencia = 5502, idSucursal = 55, cantidad = cantidad, cantidadOriginal = original, cantidadVenta = 1 } };

            // A new remision takes out its full 5, from 20 to 15, logged as SALIDA "PEDIDO: 77".
            repositorio.guardarMovimientosRemision(remision, productos(5, 0), TipoConexion.Local);
            Assert.Equal(15.0, existencia(5502));
            Assert.Equal("2|5|5|20|15|PEDIDO: 77", ultimoAjuste(5502));

            // With the modification flag the line goes from 5 to 3. The difference 5 − 3 = 2 comes
            // back as an ENTRADA, taking the stock from 15 to 17 with the "-AJUSTE" suffix.
            repositorio.guardarMovimientosRemision(remision, productos(3, 5), TipoConexion.Local, true);
            Assert.Equal(17.0, existencia(5502));
            Assert.Equal("1|3|2|15|17|PEDIDO: 77-AJUSTE", ultimoAjuste(5502));

            remision.estatus = EstatusVentas.CANCELADO;
            // Cancelling returns the current quantity of 3, taking the stock from 17 to 20, where
            // the test began.
            repositorio.guardarMovimientosRemision(remision, productos(3, 0), TipoConexion.Local);
            Assert.Equal(20.0, existencia(5502));
            Assert.Equal("1|3|3|17|20|CANCELACION PEDIDO: 77", ultimoAjuste(5502));
            // The highest origin among this product's log rows is PEDIDO.
            Assert.Equal((long)OrigenAjuste.PEDIDO, Convert.ToInt64(Db.scalar("select max(origen) from ajustes_almacen where idProducto=5502")));
        }

        [Fact]
        public void ticketCanceladoRegresaLoQueElTicketSaco()
        {
            var ticket = new TicketDTO { idTicket = 550002, consecutivo = 88, identificador = 550102, estatus = EstatusVentas.ACTIVO };
            var productos = new[] { new ProductoTicket { idProducto = 5503, productoReferencia = 5503, idSucursal = 55, cantidad = 4, cantidadVenta = 1 } };
            // The active ticket takes 4 out, from 10 to 6. The same call on the cancelled ticket
            // puts the 4 back as an ENTRADA, from 6 to 10.
            repositorio.guardarMovimientosTicket(ticket, productos);
            Assert.Equal(6.0, existencia(5503));
            ticket.estatus = EstatusVentas.CANCELADO;
            repositorio.guardarMovimientosTicket(ticket, productos);
            Assert.Equal(10.0, existencia(5503));
            Assert.Equal("1|3|4|6|10|CANCELACION TICKET: 88", ultimoAjuste(5503));
        }

        [Fact]
        public void movimientosContrariosInviertenElTipoYCuentanSoloLosQueSeGuardan()
        {
            var movimientos = new List<MovimientoContrarioDTO>
            {
                new MovimientoContrarioDTO { idProducto = 5504, productoReferenciado = 5504, idSucursal = 55, tipo = TipoAjuste.SALIDA, cantidad = 2, cantidadVenta = 1, descripcion = "CONTRARIO", idCatalogoMovimiento = 3, origen = OrigenAjuste.DEVOLUCIONES, idOrigen = 550003, consecutivo = 9 },
                new MovimientoContrarioDTO { idProducto = 5504, productoReferenciado = 5504, idSucursal = 56, tipo = TipoAjuste.ENTRADA, cantidad = 2, cantidadVenta = 1, idCatalogoMovimiento = 5 }
            };
            // Only the branch 55 movement is saved, because branch 56 has no stock row, so the
            // count returned is 1. The list entry is changed in place: the SALIDA becomes an
            // ENTRADA of 2 that takes the stock from 5 to 7.
            Assert.Equal(1, repositorio.guardarMovimientosContrarios(movimientos, TipoConexion.Local));
            Assert.Equal(TipoAjuste.ENTRADA, movimientos[0].tipo);
            Assert.Equal(7.0, existencia(5504));
            Assert.Equal("1|3|2|5|7|CONTRARIO", ultimoAjuste(5504));
            // A null list returns 0.
            Assert.Equal(0, repositorio.guardarMovimientosContrarios(null, TipoConexion.Local));
        }

        [Fact]
        public void unElementoSoloMueveExistenciaUnaVez()
        {
            var elemento = new AjusteAlmacenElemento { idElemento = 550004, tipoElemento = TipoElemento.Remision, numeroViaje = 1, usuarioCreacion = "TEST" };
            // validarAjusteMovimiento is true until insertarAjusteMovimiento records the element,
            // then false for the same id and type. The same id under another element type is still
            // allowed.
            Assert.True(repositorio.validarAjusteMovimiento(elemento));
            repositorio.insertarAjusteMovimiento(elemento);
            Assert.False(repositorio.validarAjusteMovimiento(elemento));
            Assert.True(repositorio.validarAjusteMovimiento(new AjusteAlmacenElemento { idElemento = 550004, tipoElemento = TipoElemento.GenericaMostrador }));
        }
    }
}
