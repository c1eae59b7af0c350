/*
 * Runs one promotion through RepositorioPromocion from creation to deactivation. It seeds a line
 * and two products, adds a promotion with base quantity 2 and promotion quantity 1, then reads it
 * by consecutivo and by id and lists it by product and by filter. After status and
 * sucursalPromocion are set to 0 and saved, the product lookups come back empty or 0, and the
 * status-1 filter returns null. A status-0 filter still finds the promotion, showing TODAS as its
 * branch text.
 */
using Common.Cache;
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioPromocionTests
    {
        [Fact]
        public void agregaConConsecutivoBuscaActualizaYListaPromociones()
        {
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 4401 };
            Db.execute("insert into linea (idLinea, descripcion) values (4451, 'I4 LINEA PROMO')");
            Db.execute("insert into producto (idProducto, codigoInterno, descripcion, idLinea) values (44000000000000901, 'I4BASE', 'I4 BASE', 4451), (44000000000000902, 'I4REGALO', 'I4 REGALO', 0)");
            var repositorio = new RepositorioPromocion();
            var promocion = new Promocion
            {
                codigo = "I4-2X1", descripcion = "I4 DOS POR UNO", descripcionLarga = "", inicioVigencia = DateTime.Today.AddDays(-1), finVigencia = DateTime.Today.AddDays(5),
                estatus = (EstatusPromocion)1, tipoPromocion = (TipoPromocion)2, productoBase = new Producto { idProducto = 44000000000000901 }, cantidadProductoBase = 2,
                productoPromocion = new Producto { idProducto = 44000000000000902 }, cantidadProductoPromocion = 1, sucursalAlta = new Sucursal { idSucursal = 4401 },
                fechaCreacion = DateTime.Now, usuarioCreacion = "I4", fechaModificacion = DateTime.Now, usuarioModificacion = "I4", cantidadBase = 2, sucursalPromocion = 1
            };
            // entityAdd returns the consecutivo, which buscarPromocion uses below. The separate
            // idPromocion is read back from the stored row.
            int consecutivo = (int)repositorio.entityAdd(promocion, TipoConexion.LOCAL);
            Assert.True(consecutivo > 0);

            var leida = repositorio.buscarPromocion(consecutivo, TipoConexion.Local);
            // The test expects generated promotion ids to begin with "15".
            Assert.StartsWith("15", leida.idPromocion.ToString());
            Assert.Equal("I4REGALO", leida.productoPromocion.codigoInterno);
            // sucursalPromocion 1 reads back as "SUCURSAL 1", and 0 as "TODAS" at the end of the
            // test.
            Assert.Equal("SUCURSAL 1", leida.sucursalPromocionStr);
            Assert.Equal(4401, repositorio.promocionPorId(leida.idPromocion, TipoConexion.Local).sucursalAlta.idSucursal);
            Assert.Single(repositorio.buscarPromocionProducto(44000000000000901, TipoConexion.Local));
            // promocionExistente gives 1 for the base product while the promotion is active and 0
            // after it is switched off.
            Assert.Equal(1, repositorio.promocionExistente(44000000000000901, TipoConexion.Local));

            var filtro = new ReporteDTO { estatusPromocion = (EstatusPromocion)1, idLinea = 4451 };
            Assert.Equal("I4 BASE", repositorio.listaPromociones(filtro, TipoConexion.Local).Single().productoBaseStr);
            Assert.Contains(repositorio.obtenerLineasPromocion(), x => x.idLinea == 4451);
            // The line list starts with a "TODAS" entry ahead of the real lines.
            Assert.Equal("TODAS", repositorio.obtenerLineasPromocion()[0].descripcion);

            leida.estatus = 0;
            leida.sucursalPromocion = 0;
            Assert.Equal(consecutivo, repositorio.entityUpdate(leida, TipoConexion.Local));
            Assert.Empty(repositorio.buscarPromocionProducto(44000000000000901, TipoConexion.Local));
            Assert.Equal(0, repositorio.promocionExistente(44000000000000901, TipoConexion.Local));
            // When no promotion matches, listaPromociones returns null instead of an empty list.
            Assert.Null(repositorio.listaPromociones(filtro, TipoConexion.Local));
            filtro.estatusPromocion = 0;
            Assert.Equal("TODAS", repositorio.listaPromociones(filtro, TipoConexion.Local).Single().sucursalPromocionStr);
            Assert.Null(repositorio.buscarPromocion(99999, TipoConexion.Local));
        }
    }
}
