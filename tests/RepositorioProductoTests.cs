/*
 * Covers RepositorioProducto for branch 4401 and user I4: adding products, their branch stock
 * rows, updates, sale lookup, the catalog, comments and pending deliveries. nuevo builds a fully
 * filled product and enSucursal builds its branch row. Tests save these and then read them back
 * through productoPorId, productoVenta and catalogo. The first test lets entityAdd generate the
 * id; the others pass fixed ids so rows can be found again. Some tests add rows to related tables
 * with raw SQL through Db.execute before reading.
 */
using Common.Cache;
using Common.Entities;
using Common.FacturacionCommon;
using Common.ValueObjects;
using Common.Views;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioProductoTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one.
        /// UsuarioLoginCache is static and other test classes change sucursalActual, so it is reset
        /// here.
        /// </summary>
        public RepositorioProductoTests()
        {
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 4401 };
            UsuarioLoginCache.username = "I4";
        }

        /// <summary>
        /// With the default reference "0", the first test expects the stored product to reference
        /// itself. The barcode is the code plus "b", which buscarProductoCodigo relies on later.
        /// </summary>
        static Producto nuevo(long id, string codigo, string referencia = "0") => new Producto
        {
            idProducto = id, codigoInterno = codigo, codigoBarra = codigo + "b", descripcion = "i4 " + codigo, descripcion2 = "", precioVenta = 10, precioCompra = 6,
            cantidadVenta = 1, linea = new Linea { idLinea = 441 }, sublinea = new Sublinea { idSublinea = 442 }, marca = new Marca { idMarca = 3 },
            proveedor = new Proveedor { idProveedor = 4401 }, ubicacion = new Ubicacion(), productoReferencia = new ProductoVenta { idProducto = referencia },
            clasificacion = "C", estatus = EstatusEntidad.Activo, usuarioCreacion = "I4", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "I4",
            codigoFiscal = "01010101", unidad = new CfdiUnidad { idUnidad = 2 }, objetoImpuesto = new CfdiObjetoImpuesto { objetoImpuesto = "02" },
            impuesto = new CfdiImpuesto { claveImpuesto = "002" }, tipoFactor = new CfdiTipoFactor { tipoFactor = "Tasa" }, tasaCuota = new CfdiTasaCuota { valor = "0.160000" }, peso = 1.5
        };

        /// <summary>
        /// Branch row for 4401 holding the given stock; productoPorId and productoVenta report this
        /// existencia.
        /// </summary>
        static ProductoSucursal enSucursal(long id, double existencia) => new ProductoSucursal
        {
            idProducto = id, idSucursal = 4401, existencia = existencia, ubicacion = new Ubicacion(), clasificacion = "C", estatus = EstatusEntidad.Activo, fechaModificacion = DateTime.Now
        };

        [Fact]
        public void agregaConIdYCodigoCompuestoGeneradosYLoVendeConLaExistenciaDeLaSucursal()
        {
            var repositorio = new RepositorioProducto();
            var nuevoProducto = nuevo(0, "i4p1");
            nuevoProducto.linea.idLinea = 443;
            long id = repositorio.entityAdd(nuevoProducto, TipoConexion.CentroDistribucion);
            // The test expects ids generated under CentroDistribucion to begin with "10".
            Assert.StartsWith("10", id.ToString());
            // guardarProductoSucursal returns the product id.
            Assert.Equal(id, repositorio.guardarProductoSucursal(enSucursal(id, 12), TipoConexion.Local));

            var producto = repositorio.productoPorId(id, TipoConexion.Local, 4401);
            // The lowercase code i4p1 reads back as I4P1, so codes are stored in upper case.
            Assert.Equal("I4P1", producto.codigoInterno);
            Assert.Equal("443-442-0001", producto.codigoCompuesto);
            Assert.Equal(id.ToString(), producto.productoReferencia.idProducto);
            Assert.Equal(12, producto.existencia);
            Assert.Equal("0.160000", producto.tasaCuota.valor);

            // "3xi4p1" is read as quantity 3 of code i4p1. The match ignores case, and the stock
            // of 12 comes from the branch row. An unknown code gives null.
            var venta = repositorio.productoVenta("3xi4p1", TipoConexion.Local);
            Assert.Equal(3, venta.cantidad);
            Assert.Equal(12, venta.existencia);
            Assert.Null(repositorio.productoVenta("I4NOEXISTE", TipoConexion.Local));

            var sucursal = enSucursal(id, 20);
            // After updating the branch row to 20, catalogo(false) shows the new stock.
            Assert.Equal(id, repositorio.actualizarProductoSucursal(sucursal, TipoConexion.Local));
            Assert.Equal(20, repositorio.catalogo(false).Single(x => x.idProducto == id).existencia);
            // The three asserts show that true searches codigoInterno and false searches
            // codigoBarra. So I4P1 is found only as an internal code and I4P1B only as a barcode.
            Assert.True(repositorio.buscarProductoCodigo("I4P1", true, TipoConexion.Local));
            Assert.True(repositorio.buscarProductoCodigo("I4P1B", false, TipoConexion.Local));
            Assert.False(repositorio.buscarProductoCodigo("I4P1", false, TipoConexion.Local));
        }

        [Fact]
        public void laActualizacionPorInternetNoTocaLosDatosDeLaSucursal()
        {
            var repositorio = new RepositorioProducto();
            // A non-zero id passed in is kept and returned by entityAdd.
            var producto = nuevo(44000000000000501, "i4p2");
            Assert.Equal(producto.idProducto, repositorio.entityAdd(producto, TipoConexion.Local));
            producto.descripcion = "i4 nueva";
            producto.clasificacion = "A";
            // When the flag is set, the description update is applied (upper-cased), but
            // clasificacion stays "C". The same change made later with the flag cleared stores
            // "A".
            producto.vieneDeActualizacionInternet = true;
            Assert.Equal(producto.idProducto, repositorio.entityUpdate(producto, TipoConexion.Local));
            var leido = repositorio.productoPorId(producto.idProducto, TipoConexion.Local, 4401);
            Assert.Equal("I4 NUEVA", leido.descripcion);
            Assert.Equal("C", leido.clasificacion);

            producto.vieneDeActualizacionInternet = false;
            repositorio.entityUpdate(producto, TipoConexion.Local);
            // The read-back shows precioVenta 15 and precioCompra 8, the value of the later
            // actualizarPrecioCompraProducto call.
            repositorio.actualizarPrecioProducto(producto.idProducto, 15, 9, DateTime.Now, TipoConexion.Local);
            repositorio.actualizarPrecioCompraProducto(producto.idProducto, 8, TipoConexion.Local);
            repositorio.actualizarPesoProducto(producto.idProducto, 2.5, TipoConexion.Local);
            // actualizarProductoContpaqi returns 1 and sets the unit and the fiscal code read back
            // below.
            Assert.Equal(1, repositorio.actualizarProductoContpaqi(producto.idProducto, 7, "I4FISCAL", TipoConexion.Local));
            leido = repositorio.productoPorId(producto.idProducto, TipoConexion.Local, 4401);
            Assert.Equal("A", leido.clasificacion);
            Assert.Equal(new[] { 15.0, 8.0, 2.5 }, new[] { leido.precioVenta, leido.precioCompra, leido.peso });
            Assert.Equal("I4FISCAL", leido.codigoFiscal);
            Assert.Equal(7, leido.unidad.idUnidad);
            // validacionPrecios takes product ids as strings.
            Assert.Equal(15, repositorio.validacionPrecios(new List<string> { producto.idProducto.ToString() }, TipoConexion.Local).Single().precioVenta);
            Assert.Null(repositorio.productoPorId(44000000000000599, TipoConexion.Local, 4401));
        }

        [Fact]
        public void unProductoConReferenciaTomaLaExistenciaDeLaReferencia()
        {
            var repositorio = new RepositorioProducto();
            // The reference product gets a branch stock of 30. The child references it and has no
            // branch row of its own, yet reports 30 through both productoPorId and productoVenta.
            repositorio.entityAdd(nuevo(44000000000000601, "i4ref"), TipoConexion.Local);
            repositorio.guardarProductoSucursal(enSucursal(44000000000000601, 30), TipoConexion.Local);
            repositorio.entityAdd(nuevo(44000000000000602, "i4hijo", "44000000000000601"), TipoConexion.Local);

            var hijo = repositorio.productoPorId(44000000000000602, TipoConexion.Local, 4401);
            Assert.Equal("I4REF", hijo.productoReferencia.codigoInterno);
            Assert.Equal(30, hijo.existencia);
            Assert.Equal(30, repositorio.productoVenta("I4HIJO", TipoConexion.Local).existencia);
        }

        [Fact]
        public void comentariosYCatalogoSinProductosDeEnvioConSusMarcas()
        {
            var repositorio = new RepositorioProducto();
            repositorio.entityAdd(nuevo(44000000000000701, "i4cat"), TipoConexion.Local);
            // The test expects the product coded "envio" to be left out of the catalog.
            repositorio.entityAdd(nuevo(44000000000000702, "envio"), TipoConexion.Local);
            var comentario = new ComentarioProducto { idProducto = 44000000000000701, comentario = "I4 FRAGIL", fechaCreacion = DateTime.Now, usuarioCreacion = "I4" };
            // The test expects comment ids generated under CentroDistribucion to begin with "11".
            long idComentario = repositorio.guardarComentarioProducto(comentario, TipoConexion.CentroDistribucion);
            Assert.StartsWith("11", idComentario.ToString());
            // The package row is linked only by its codigo matching the stored code I4CAT, and the
            // promotion by productoBase. Together with the comment, this gives "SI" in all three
            // markers.
            Db.execute("insert into paquete (idPaquete, codigo, fechaCreacion, fechaModificacion) values (4401, 'I4CAT', now(), now())");
            Db.execute("insert into promocion (idPromocion, productoBase, estatus, inicioVigencia, finVigencia, fechaCreacion, fechaModificacion) values (4401, 44000000000000701, 1, curdate(), curdate(), now(), now())");

            var catalogo = repositorio.catalogo(true).ToList();
            // catalogo(true) starts with a placeholder entry whose id is -1.
            Assert.Equal(-1, catalogo[0].idProducto);
            Assert.DoesNotContain(catalogo, x => x.idProducto == 44000000000000702);
            var item = catalogo.Single(x => x.idProducto == 44000000000000701);
            Assert.Equal(new[] { "SI", "SI", "SI" }, new[] { item.tienePromo, item.esPaquete, item.tieneComentarios });

            var comentarios = repositorio.comentariosProducto(44000000000000701, TipoConexion.Local);
            Assert.Equal("I4 FRAGIL", comentarios.Single().comentario);
            // Comments are numbered per product, starting at 1.
            Assert.Equal(1, comentarios.Single().consecutivo);
            Assert.Equal(1, repositorio.eliminarComentarioProducto(idComentario, TipoConexion.Local));
            // After the only comment is deleted, the list is empty rather than null.
            Assert.Empty(repositorio.comentariosProducto(44000000000000701, TipoConexion.Local));
        }

        [Fact]
        public void entregasPendientesSoloDeEnviosSinEntregarYTambienLasDeFrentes()
        {
            var repositorio = new RepositorioProducto();
            // With no shipment rows the result is null, not an empty list.
            Assert.Null(repositorio.entregasPendientes(44000000000000801, TipoConexion.Local));
            // Shipment 4401 (status 3, fechaEntregado null) is still open. Shipment 4402 has
            // fechaEntregado set. Only the first is expected in the result.
            Db.execute("insert into envio (idEnvio, consecutivo, idSucursalOrigen, numeroViaje, estatus, fechaEntregado) values (4401, 77, 4401, 2, 3, null), (4402, 78, 4401, 1, 5, now())");
            Db.execute("insert into producto_envio (idEnvio, idProducto, cantidadEnviar) values (4401, 44000000000000801, 4), (4402, 44000000000000801, 9)");

            var pendientes = repositorio.entregasPendientes(44000000000000801, TipoConexion.Local);
            // The one open shipment appears twice: once as its consecutivo and once with the
            // prefix "FR-".
            Assert.Equal(new[] { "77", "FR-77" }, pendientes.Select(x => x.consecutivo));
            Assert.Equal(2, pendientes[0].numeroViaje);
            Assert.Equal(4, pendientes[0].cantidad);
            // The first entry carries shipment 4401's trip 2, status 3 and its cantidadEnviar of 4
            // as cantidad.
            Assert.Equal(3, (int)pendientes[0].estatus);
        }
    }
}
