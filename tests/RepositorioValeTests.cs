/*
 * One integration test takes a vale through registration, each lookup RepositorioVale offers, and
 * cancellation. A second test checks that unknown keys return null. The test sets the static
 * UsuarioLoginCache sucursal and username before creating the repository. The vale carries one
 * product line whose producto row is inserted first, so the search can return that product's
 * descripcion.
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
    public class RepositorioValeTests
    {
        [Fact]
        public void registraBuscaYCancelaUnVale()
        {
            // The vale's product line refers to this producto row, and the search later expects
            // its descripcion on that line.
            Db.execute("insert into producto (idProducto,codigoInterno,descripcion,cantidadVenta) values (770200,'I7-V','PINZA I7',1)");
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 7 };
            UsuarioLoginCache.username = "VALE7";
            var repositorio = new RepositorioVale();
            var vale = new Vale { sucursal = new Sucursal { idSucursal = 7 }, origen = OrigenMovimientoFinanciero.REMISION, fechaOrigen = DateTime.Today, idOrigen = 770201,
                consecutivoOrigen = 44, montoVale = 30, concepto = "DEVOLUCION", autoriza = "GERENTE", estatus = EstatusMovimientoFinanciero.ACTIVO, fechaCreacion = DateTime.Now,
                usuarioCreacion = "VALE7", fechaModificacion = DateTime.Now, identificador = "V7", idSucursalOrigen = 3,
                productosVale = new List<ProductoVale> { new ProductoVale { idProducto = 770200, cantidad = 2, precio = 15, importe = 30 } } };
            // Before the insert, no vale exists for origin id 770201.
            Assert.False(repositorio.validarValeExistente(770201, TipoConexion.Local));
            // entityAdd returns the consecutivo rather than the id and fills vale.idVale, whose
            // digits are expected to begin with 25.
            int consecutivo = (int)repositorio.entityAdd(vale, TipoConexion.Local);
            Assert.True(consecutivo > 0);
            Assert.StartsWith("25", vale.idVale.ToString());

            // buscar locates a vale by consecutivo, sucursal and identificador together and loads
            // its product lines with descriptions.
            var encontrado = repositorio.buscar(new Vale { consecutivo = consecutivo, sucursal = new Sucursal { idSucursal = 7 }, identificador = "V7" }, TipoConexion.Local);
            Assert.Equal(vale.idVale, encontrado.idVale);
            Assert.Equal(30, encontrado.montoVale);
            var producto = Assert.Single(encontrado.productosVale);
            Assert.Equal("PINZA I7", producto.descripcion);
            Assert.Equal(2, producto.cantidad);

            Assert.True(repositorio.validarValeExistente(770201, TipoConexion.Local));
            // The overload that takes an origin also matches on origen, so the same idOrigen under
            // AJUSTE finds nothing.
            Assert.Equal(vale.idVale, repositorio.validarValeExistente(770201, OrigenMovimientoFinanciero.REMISION, TipoConexion.Local).idVale);
            Assert.Null(repositorio.validarValeExistente(770201, OrigenMovimientoFinanciero.AJUSTE, TipoConexion.Local));
            // buscarPorReferencia takes identificador and consecutivo joined by a hyphen, here V7-
            // followed by the number.
            Assert.Equal(vale.idVale, repositorio.buscarPorReferencia("V7-" + consecutivo, TipoConexion.Local).idVale);
            // sucursalEstatus stays null until a status change records it.
            Assert.Null(repositorio.valePorId(vale.idVale, TipoConexion.Local).sucursalEstatus);

            // un vale cancelado ya no cuenta como existente
            vale.estatus = EstatusMovimientoFinanciero.CANCELADO;
            vale.comentarioEstatus = "SE CANCELA";
            vale.sucursalEstatus = new Sucursal { idSucursal = 7 };
            // For a vale, entityUpdate returns 1 rather than the id.
            Assert.Equal(1, repositorio.entityUpdate(vale, TipoConexion.Local));
            Assert.False(repositorio.validarValeExistente(770201, TipoConexion.Local));
            Assert.Null(repositorio.validarValeExistente(770201, OrigenMovimientoFinanciero.REMISION, TipoConexion.Local));
            // valePorId still returns the cancelled vale, with its new status, the sucursal given
            // in sucursalEstatus and the modifying user.
            var cancelado = repositorio.valePorId(vale.idVale, TipoConexion.Local);
            Assert.Equal(EstatusMovimientoFinanciero.CANCELADO, cancelado.estatus);
            Assert.Equal(7, cancelado.sucursalEstatus.idSucursal);
            Assert.Equal("VALE7", cancelado.usuarioModificacion);
        }

        [Fact]
        public void valeDesconocido()
        {
            var repositorio = new RepositorioVale();
            // Sucursal 770 with identificador NO matches no seeded vale, so each lookup returns
            // null.
            Assert.Null(repositorio.buscar(new Vale { consecutivo = 1, sucursal = new Sucursal { idSucursal = 770 }, identificador = "NO" }, TipoConexion.Local));
            Assert.Null(repositorio.buscarPorReferencia("NO-1", TipoConexion.Local));
            Assert.Null(repositorio.valePorId(770299, TipoConexion.Local));
        }
    }
}
