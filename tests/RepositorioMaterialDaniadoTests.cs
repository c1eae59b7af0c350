/*
 * Saves a damaged-material record with one product line, then looks it up by origin, by
 * consecutivo and branch, and in a date listing, and finally changes its status. guardar returns
 * the consecutivo that the other lookups use. validarExistenciaMaterialDaniado returns that same
 * number for the origin id, or 0 when there is no record. The current branch and user are set in
 * UsuarioLoginCache before the save.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioMaterialDaniadoTests
    {
        private readonly RepositorioMaterialDaniado repositorio = new RepositorioMaterialDaniado();

        [Fact]
        public void materialDaniadoSeGuardaBuscaListaYCancela()
        {
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 56 };
            UsuarioLoginCache.username = "JEFE";
            Db.execute("insert into producto (idProducto,codigoInterno,descripcion,cantidadVenta) values (5601,'M5601','CUBETA',1)");
            // Branches 57 and 56 supply the names the listing shows as origin and destination.
            Db.execute("insert into sucursal (idSucursal,descripcion) values (56,'CENTRO'),(57,'NORTE')");
            var material = new MaterialDaniado { idOrigen = 570001, consecutivoOrigen = 9, fechaOrigen = DateTime.Today, sucursalOrigen = new Sucursal { idSucursal = 57 }, chofer = new Empleado { idEmpleado = 3 },
                estatus = (EstatusMaterialDaniado)1, comentarios = "golpeada", cliente = "", sucursal = new Sucursal { idSucursal = 56 }, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "TEST",
                productosMaterialDaniado = new List<ProductoMaterialDaniado> { new ProductoMaterialDaniado { idProducto = 5601, precio = 90, cantidadOrigen = 4, cantidadDaniada = 1, renglon = 1 } } };
            // A positive consecutivo means the record was saved.
            int consecutivo = repositorio.guardar(material, TipoConexion.Local);
            Assert.True(consecutivo > 0);
            Assert.Equal(consecutivo, repositorio.validarExistenciaMaterialDaniado(570001, TipoConexion.Local));
            Assert.Equal(0, repositorio.validarExistenciaMaterialDaniado(570002, TipoConexion.Local));

            var leido = repositorio.buscar(new MaterialDaniado { consecutivo = consecutivo, sucursal = new Sucursal { idSucursal = 56 } }, TipoConexion.Local);
            // Comments are read back in upper case: golpeada becomes GOLPEADA.
            Assert.Equal("GOLPEADA", leido.comentarios);
            // The product description comes from producto row 5601.
            Assert.Equal("CUBETA", leido.productosMaterialDaniado.Single().descripcion);

            var listado = repositorio.obtenerMaterialDaniado(DateTime.Today, DateTime.Today, TipoConexion.Local).Single(x => x.consecutivo == consecutivo);
            Assert.Equal("NORTE", listado.origen);
            Assert.Equal("CENTRO", listado.destino);

            leido.estatus = (EstatusMaterialDaniado)2;
            // entityUpdate returns the consecutivo rather than a row count.
            Assert.Equal(consecutivo, repositorio.entityUpdate(leido, TipoConexion.Local));
            Assert.Equal((EstatusMaterialDaniado)2, repositorio.buscar(new MaterialDaniado { consecutivo = consecutivo, sucursal = new Sucursal { idSucursal = 56 } }, TipoConexion.Local).estatus);
            // A consecutivo with no record gives null.
            Assert.Null(repositorio.buscar(new MaterialDaniado { consecutivo = consecutivo + 50, sucursal = new Sucursal { idSucursal = 56 } }, TipoConexion.Local));
        }
    }
}
