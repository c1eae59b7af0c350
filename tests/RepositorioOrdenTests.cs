/*
 * Exercises the order repository against a live database: a purchase order is saved, looked up by
 * branch, consecutive and type, filled, repriced, unfilled and cancelled. Separate tests cover how
 * the order type drives numbering and destination, and how the requester list is built. The
 * constructor seeds the two products that every built order refers to, and the static builder
 * orden produces an order with one line for each of them. The first two tests set
 * UsuarioLoginCache.sucursalActual before saving and use that same branch number in their lookups,
 * so the rows they write stay apart.
 */
using Common.Cache;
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
    public class RepositorioOrdenTests
    {
        public RepositorioOrdenTests()
        {
            // The insert ignore statement leaves product rows that already exist untouched, so
            // repeating it before every test does not fail on the reused ids; the 12.5 sale price
            // is checked later through the order lookup.
            Db.execute("insert ignore into producto (idProducto,codigoInterno,descripcion,precioVenta,cantidadVenta,peso) values (880401,'ORD-1','CLAVO 2 PULGADAS',12.5,1,0.5),(880402,'ORD-2','ALAMBRE RECOCIDO',30,10,1)");
        }

        /// <summary>
        /// Builds an order whose lines ask for 10 units of 880401 at 8 and 5 units of 880402 at 20.
        /// The branch id is written both on the order and on each line, and supplier 880499 and
        /// destination branch 7 are the values later lookups are checked against.
        /// </summary>
        static Orden orden(TipoOrden tipo, long idSucursal) => new Orden
        {
            tipoOrden = tipo, proveedor = new Proveedor { idProveedor = 880499 }, sucursalDestino = new Sucursal { idSucursal = 7 }, sucursal = new Sucursal { idSucursal = idSucursal },
            estatus = (EstatusOrden)1, comentarios = "URGENTE", usuarioCreacion = "ORDEN8", fechaCreacion = DateTime.Now, fechaEntrega = DateTime.Today,
            productosOrden = new List<ProductoOrden>
            {
                new ProductoOrden { idProducto = 880401, cantidadSolicitada = 10, precioCompraActual = 8, precioCompraOrden = 8, idSucursal = idSucursal },
                new ProductoOrden { idProducto = 880402, cantidadSolicitada = 5, precioCompraActual = 20, precioCompraOrden = 20, idSucursal = idSucursal }
            }
        };

        [Fact]
        public void guardaBuscaSurteYCancelaUnaOrdenDeCompra()
        {
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 881 };
            var repositorio = new RepositorioOrden();
            // The saved id is expected to begin with "18" and the consecutivo to be positive;
            // later lookups go by branch, consecutivo and type rather than by id.
            OrdenDTO guardada = repositorio.guardar(orden(TipoOrden.Compra, 881), TipoConexion.Principal);
            Assert.StartsWith("18", guardada.idOrden.ToString());
            Assert.True(guardada.consecutivo > 0);

            var buscada = repositorio.buscar(new OrdenDTO { idSucursal = 881, consecutivo = guardada.consecutivo, tipoOrden = TipoOrden.Compra }, TipoConexion.Principal);
            Assert.Equal(guardada.idOrden, buscada.idOrden);
            Assert.Equal(880499, buscada.proveedor.idProveedor);
            // The builder sets no requester, and the lookup is expected to report one with id -1.
            Assert.Equal(-1, buscada.solicitaOrden.idSolicitaOrden);
            // Descriptions come from the seeded producto rows, and the lines come back in the
            // order they were saved.
            Assert.Equal(new[] { "CLAVO 2 PULGADAS", "ALAMBRE RECOCIDO" }, buscada.productosOrden.Select(x => x.descripcion));
            Assert.Equal(12.5, buscada.productosOrden[0].precioVenta);
            // validarOrdenInternet holds only for the branch the order was saved under: 881 passes
            // and 882 fails.
            Assert.True(repositorio.validarOrdenInternet(buscada.idOrden, 881));
            Assert.False(repositorio.validarOrdenInternet(buscada.idOrden, 882));

            // surtido: lo que llega completo queda Completo, lo que llega de menos queda Sustituido
            buscada.productosOrden[0].cantidadSurtida = 10;
            buscada.productosOrden[1].cantidadSurtida = 3;
            // productosSurtidosOrden is pointed at the same list, so surtirProductosOrden sees the
            // filled quantities set just above.
            buscada.productosSurtidosOrden = buscada.productosOrden;
            Assert.Equal(buscada.idOrden, repositorio.surtirProductosOrden(buscada, TipoConexion.Principal));
            buscada.usuarioSurtido = "ALMACEN8";
            buscada.estatus = (EstatusOrden)2;
            Assert.Equal(buscada.idOrden, repositorio.surtirOrden(buscada, TipoConexion.Principal));
            // One row changes: the 880402 line moves its order price from 20 to 18, which the
            // reload checks.
            Assert.Equal(1, repositorio.actualizarPrecioNegociado(buscada.idOrden, 880402, 18, TipoConexion.Principal));

            var surtida = repositorio.buscar(new OrdenDTO { idSucursal = 881, consecutivo = guardada.consecutivo, tipoOrden = TipoOrden.Compra }, TipoConexion.Principal);
            Assert.Equal("ALMACEN8", surtida.usuarioSurtido);
            Assert.Equal(new[] { EstatusProductoOrden.Completo, EstatusProductoOrden.Sustituido }, surtida.productosOrden.Select(x => x.estatusProducto).ToArray());
            Assert.Equal(18, surtida.productosOrden[1].precioCompraOrden);

            // With the Devolucion type and the same id nothing is unfilled (0 rows), while the
            // stored purchase order reports 2, one per line.
            Assert.Equal(0, repositorio.quitarSurtido(new Orden { idOrden = surtida.idOrden, tipoOrden = TipoOrden.Devolucion }, TipoConexion.Principal));
            Assert.Equal(2, repositorio.quitarSurtido(surtida, TipoConexion.Principal));

            surtida.motivoCancelacion = "PROVEEDOR SIN EXISTENCIA";
            surtida.estatus = (EstatusOrden)3;
            // After cancelling with status 3 and a reason, the reload is expected to show that
            // status, the reason and a filled quantity of 0 on every line.
            repositorio.cancelarDescontinuar(surtida);
            var cancelada = repositorio.buscar(new OrdenDTO { idSucursal = 881, consecutivo = guardada.consecutivo, tipoOrden = TipoOrden.Compra }, TipoConexion.Principal);
            Assert.Equal((EstatusOrden)3, cancelada.estatus);
            Assert.Equal("PROVEEDOR SIN EXISTENCIA", cancelada.motivoCancelacion);
            Assert.All(cancelada.productosOrden, x => Assert.Equal(0, x.cantidadSurtida));
        }

        [Fact]
        public void elTipoDeOrdenDaElFolioYElDestino()
        {
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 883 };
            var repositorio = new RepositorioOrden();
            var compra = repositorio.guardar(orden(TipoOrden.Compra, 883), TipoConexion.Principal);
            Db.esperarNuevoId();
            var devolucion = repositorio.guardar(orden(TipoOrden.Devolucion, 883), TipoConexion.Principal);
            Assert.Equal(compra.consecutivo, devolucion.consecutivo); // folios 18 y 19: cada uno lleva su cuenta
            var buscada = repositorio.buscar(new OrdenDTO { idSucursal = 883, consecutivo = devolucion.consecutivo, tipoOrden = TipoOrden.Devolucion }, TipoConexion.Principal);
            // The return order comes back without a supplier even though the builder set one, but
            // it keeps destination branch 7.
            Assert.Null(buscada.proveedor);
            Assert.Equal(7, buscada.sucursalDestino.idSucursal);

            // fuera de la conexión principal la orden se guarda con el id y consecutivo que trae
            var replica = orden(TipoOrden.Compra, 883);
            // These values are set before saving because, on this connection, the test expects the
            // incoming id to be kept instead of a new one being generated.
            replica.idOrden = 880400;
            replica.consecutivo = 88;
            Assert.Equal(880400, repositorio.guardar(replica, TipoConexion.Local).idOrden);
        }

        [Fact]
        public void listaDeSolicitantesEmpiezaConSeleccione()
        {
            var repositorio = new RepositorioOrden();
            // With no requesters for branch 884 the result is null, not an empty list.
            Assert.Null(repositorio.listaOrdenSolicita(884));
            Db.execute("insert into solicita_orden (solicita,idSucursal) values ('COMPRAS',884)");
            // After one requester is inserted, the list holds two entries: the placeholder
            // "Seleccione..." first, then the stored one.
            Assert.Equal(new[] { "Seleccione...", "COMPRAS" }, repositorio.listaOrdenSolicita(884).Select(x => x.solicita));
        }
    }
}
