/*
 * xUnit tests that save a production through RepositorioProduccion, supply or cancel it, and read
 * it back, including through the daily report. The static constructor clears earlier rows for base
 * product 660051 and makes sure the three fixture products exist. guardar saves a production of
 * that base with two lines, and the tests then look it up by the consecutivo that entityAdd leaves
 * on the object.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using Common.Views;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioProduccionTests
    {
        private readonly RepositorioProduccion repositorio = new RepositorioProduccion();

        static RepositorioProduccionTests()
        {
            Db.execute("delete from produccion where productoBase=660051"); // las filas de una corrida anterior
            // insert ignore keeps existing rows, so a rerun doesn't fail on duplicate keys; both
            // produced products name 660051 as productoReferencia.
            Db.execute("insert ignore into producto (idProducto,codigoInterno,descripcion,productoReferencia,cantidadVenta) values (660051,'I6-BASE','LAMINA I6',660051,1),(660052,'I6-P1','TIRA I6',660051,0.5),(660053,'I6-P2','RETAZO I6',660051,0.1)");
        }

        private Produccion guardar()
        {
            // The branch lives in a static, process-wide cache and is set again before every save.
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 6651 };
            Db.esperarNuevoId();
            var produccion = new Produccion { solicita = "ANA", entrega = "LUIS", revisa = "", comentarios = "CORTE", fechaCreacion = DateTime.Now, usuarioCreacion = "I6", fechaModificacion = DateTime.Now,
                productoBase = new ProductoVenta { idProducto = "660051", cantidad = 3 },
                productos = new List<ProductoProduccion> { new ProductoProduccion { producto = new ProductoVenta { idProducto = "660052" }, cantidadSolicitada = 6, comentarios = "de 'medio'" },
                                                           new ProductoProduccion { producto = new ProductoVenta { idProducto = "660053" }, cantidadSolicitada = 2, comentarios = @"tubo 1\2" } } };
            Assert.True(repositorio.entityAdd(produccion, TipoConexion.Local) > 0);
            return produccion;
        }

        [Fact]
        public void produccionSeGuardaSeSurteYApareceEnElReporte()
        {
            var produccion = repositorio.buscarProduccion(guardar().consecutivo, TipoConexion.Local);
            Assert.Equal("I6-BASE", produccion.productoBase.codigoInterno);
            Assert.Equal(3, produccion.productoBase.cantidad);
            Assert.True(produccion.productoBase.esBase);
            // Lines come back in the order they were inserted.
            Assert.Equal(new[] { "I6-P1", "I6-P2" }, produccion.productos.Select(x => x.producto.codigoInterno));
            Assert.Equal("de 'medio'", produccion.productos[0].comentarios);
            Assert.Equal(@"tubo 1\2", produccion.productos[1].comentarios);

            // The status is set by its numeric value, and the test expects the produced quantity
            // below to persist with it.
            produccion.estatus = (EstatusOrden)1;
            produccion.revisa = "JEFE";
            produccion.usuarioModificacion = "I6";
            produccion.productos[0].cantidadProducida = 5.5;
            // Assert.Same shows that surtirCancelarProduccion returns the instance it receives,
            // and a fresh repository works just like the field.
            Assert.Same(produccion, new RepositorioProduccion().surtirCancelarProduccion(produccion, TipoConexion.Local));
            var surtida = repositorio.buscarProduccion(produccion.consecutivo, TipoConexion.Local);
            Assert.Equal("JEFE", surtida.revisa);
            Assert.Equal(5.5, surtida.productos[0].cantidadProducida);

            var reporte = repositorio.reporte(DateTime.Today, DateTime.Today, TipoConexion.Local).Where(x => x.idProduccion == produccion.idProduccion).ToList();
            // The second line never got a produced quantity, so it reads 0, and the report rows
            // follow line order.
            Assert.Equal(new[] { 5.5, 0 }, reporte.Select(x => x.cantidadProducida));
            Assert.Equal("TIRA I6", reporte[0].descripcion);
            // The overload without a connection returns a DataTable; ids are compared as text so
            // the column's type doesn't matter.
            Assert.Contains(repositorio.reporte(DateTime.Today, DateTime.Today).Rows.Cast<System.Data.DataRow>(), x => x["idProduccion"].ToString() == produccion.idProduccion.ToString());
        }

        [Fact]
        public void produccionCanceladaNoGuardaLoProducidoYSinConsecutivoNoSeGuarda()
        {
            var produccion = guardar();
            produccion.estatus = EstatusOrden.Cancelada;
            produccion.usuarioModificacion = "CANCELA I6";
            produccion.productos[0].cantidadProducida = 4;
            repositorio.surtirCancelarProduccion(produccion, TipoConexion.Local);
            var cancelada = repositorio.buscarProduccion(produccion.consecutivo, TipoConexion.Local);
            Assert.Equal(EstatusOrden.Cancelada, cancelada.estatus);
            Assert.Equal("CANCELA I6", cancelada.usuarioCancelacion);
            // The 4 set before cancelling isn't stored, because a cancellation writes only the
            // header.
            Assert.Equal(0, cancelada.productos[0].cantidadProducida);

            // A production that holds only an id isn't saved, and entityAdd returns 0.
            Assert.Equal(0, repositorio.entityAdd(new Produccion { idProduccion = 13660001 }, TipoConexion.Local));
            var sinProductos = new Produccion { solicita = "ANA", comentarios = "", fechaCreacion = DateTime.Now, usuarioCreacion = "I6", fechaModificacion = DateTime.Now,
                productoBase = new ProductoVenta { idProducto = "660051", cantidad = 1 }, productos = new List<ProductoProduccion>() };
            Db.esperarNuevoId();
            Assert.Equal(0, repositorio.entityAdd(sinProductos, TipoConexion.Local));
            // With no products entityAdd returns 0 and the header can't be found by its
            // consecutivo afterwards; the unknown consecutivo -1 also gives null.
            Assert.Null(repositorio.buscarProduccion(sinProductos.consecutivo, TipoConexion.Local));
            Assert.Null(repositorio.buscarProduccion(-1, TipoConexion.Local));
        }
    }
}
