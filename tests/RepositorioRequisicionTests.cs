/*
 * xUnit tests that save requisitions through RepositorioRequisicion, look them up by consecutivo
 * and branch or by origin id, and change their status, print count and driver. The static
 * constructor removes earlier rows of branch 6641 and makes sure the products, origin branch and
 * destination area the requisitions name exist. guardar sets the current branch and username in
 * UsuarioLoginCache and saves a requisition with two product lines. Each test passes its own
 * idOrigen, so buscarPorIdOrigen finds only that test's row.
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
    public class RepositorioRequisicionTests
    {
        private readonly RepositorioRequisicion repositorio = new RepositorioRequisicion();

        static RepositorioRequisicionTests()
        {
            Db.execute("delete from requisicion where idSucursal=6641"); // las filas de una corrida anterior
            // insert ignore keeps existing rows, so reruns don't fail on duplicate keys; the
            // lookups below expect these descriptions.
            Db.execute("insert ignore into producto (idProducto,codigoInterno,descripcion) values (660041,'I6-R1','CEMENTO I6'),(660042,'I6-R2','ARENA I6')");
            Db.execute("insert ignore into sucursal (idSucursal,descripcion,abreviatura) values (6642,'SUCURSAL ORIGEN I6','SO6')");
            Db.execute("insert ignore into area (idArea,descripcion,idEmpleado) values (6643,'ALMACEN I6',0)");
        }

        private Requisicion guardar(long idOrigen)
        {
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 6641 };
            UsuarioLoginCache.username = "I6";
            Db.esperarNuevoId();
            // The two lines ask for 4 of 10 and 2 of 2 units, and the checks below expect them
            // back in renglon order, I6-R1 then I6-R2.
            var requisicion = new Requisicion { idOrigen = idOrigen, consecutivoOrigen = 5, fechaOrigen = DateTime.Today, sucursalOrigen = new Sucursal { idSucursal = 6642 }, areaOrigen = new Area { idArea = 1 },
                sucursalDestino = new Sucursal { idSucursal = 6641 }, areaDestino = new Area { idArea = 6643 }, solicita = "pedro", fechaRequerida = DateTime.Today.AddDays(1), comentarios = "urgente",
                comentariosEstatus = "", sucursal = new Sucursal { idSucursal = 6641 }, usuarioCreacion = "I6", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now,
                productosRequisicion = new List<ProductoRequisicion> { new ProductoRequisicion { idProducto = 660041, precio = 120, cantidadOrigen = 10, cantidadRequisicion = 4, renglon = 1 },
                                                                       new ProductoRequisicion { idProducto = 660042, precio = 30, cantidadOrigen = 2, cantidadRequisicion = 2, renglon = 2 } } };
            Assert.True(repositorio.guardar(requisicion, TipoConexion.Default) > 0);
            return requisicion;
        }

        [Fact]
        public void requisicionSeGuardaSeBuscaSeImprimeYSeLeAsignaChofer()
        {
            var guardada = guardar(664001);
            var requisicion = repositorio.buscar(new Requisicion { consecutivo = guardada.consecutivo, sucursal = new Sucursal { idSucursal = 6641 } }, TipoConexion.Default);
            Assert.Equal(guardada.idRequisicion, requisicion.idRequisicion);
            // solicita was saved as pedro and reads back in capitals, and comentariosEstatus
            // behaves the same way in the next test.
            Assert.Equal("PEDRO", requisicion.solicita);
            Assert.Equal(new[] { "I6-R1", "I6-R2" }, requisicion.productosRequisicion.Select(x => x.codigoInterno));
            // Each product line carries the requisition's branch.
            Assert.Equal(6641, requisicion.productosRequisicion[0].idSucursal);

            requisicion.numeroImpresion = 2;
            // actualizarNumeroImpresion returns the consecutivo, while asignarChofer, given only
            // the id, driver and truck, returns 1.
            Assert.Equal(requisicion.consecutivo, repositorio.actualizarNumeroImpresion(requisicion, TipoConexion.Default));
            Assert.Equal(1, repositorio.asignarChofer(new Requisicion { idRequisicion = requisicion.idRequisicion, chofer = new Empleado { idEmpleado = 64 }, camion = new Camion { idCamion = 4 } }, TipoConexion.Default));
            // Reading again confirms that both the print count and the driver were stored.
            requisicion = repositorio.buscar(requisicion, TipoConexion.Default);
            Assert.Equal(2, requisicion.numeroImpresion);
            Assert.Equal(64, requisicion.chofer.idEmpleado);

            // The lookup by origin fills in the branch and area descriptions from their own
            // tables.
            var porOrigen = repositorio.buscarPorIdOrigen(664001, TipoConexion.Default);
            Assert.Equal("SUCURSAL ORIGEN I6", porOrigen.sucursalOrigen.descripcion);
            Assert.Equal("ALMACEN I6", porOrigen.areaDestino.descripcion);
            Assert.Equal(2, porOrigen.productosRequisicion.Count);

            var catalogo = repositorio.obtenerRequisiciones(DateTime.Today, DateTime.Today, TipoConexion.Default).Single(x => x.idRequisicion == requisicion.idRequisicion);
            Assert.Equal("SUCURSAL ORIGEN I6", catalogo.origen);
            Assert.Equal("ALMACEN I6", catalogo.destino);
            // A date range with no requisitions yields null rather than an empty list.
            Assert.Null(repositorio.obtenerRequisiciones(DateTime.Today.AddYears(-20), DateTime.Today.AddYears(-20), TipoConexion.Default));
        }

        [Fact]
        public void requisicionSeCancelaSeRegresaYCambiaDeEstatus()
        {
            var requisicion = guardar(664002);
            requisicion.comentariosEstatus = "sin material";
            // Cancelling returns 1 and stores the Cancelada status with the comment, and
            // regresarEstatus later returns the requisition to Pendiente.
            Assert.Equal(1, repositorio.cancelarRequisicion(requisicion, TipoConexion.Default));
            var leida = repositorio.buscarPorIdOrigen(664002, TipoConexion.Default);
            Assert.Equal(EstatusRequisicion.Cancelada, leida.estatus);
            Assert.Equal("SIN MATERIAL", leida.comentariosEstatus);

            Assert.Equal(1, repositorio.regresarEstatus(requisicion, TipoConexion.Default));
            Assert.Equal(EstatusRequisicion.Pendiente, repositorio.buscarPorIdOrigen(664002, TipoConexion.Default).estatus);

            requisicion.estatus = EstatusRequisicion.Cancelada;
            requisicion.comentariosEstatus = "otra vez";
            // entityUpdate returns the consecutivo, unlike the cancel and status calls, which
            // return 1.
            Assert.Equal(requisicion.consecutivo, repositorio.entityUpdate(requisicion, TipoConexion.Default));
            leida = repositorio.buscarPorIdOrigen(664002, TipoConexion.Default);
            Assert.Equal(EstatusRequisicion.Cancelada, leida.estatus);
            // The object never sets usuarioModificacion, so the expected I6 matches the username
            // that guardar put in UsuarioLoginCache.
            Assert.Equal("I6", leida.usuarioModificacion);
        }

        [Fact]
        public void buscarSinRequisicionOSinProductosDevuelveNulo()
        {
            Assert.Null(repositorio.buscar(new Requisicion { consecutivo = 999999, sucursal = new Sucursal { idSucursal = 6641 } }, TipoConexion.Default));
            // A header inserted with no product lines is not returned, so buscar needs at least
            // one line; origin id 664099 was never saved.
            Db.execute("insert into requisicion (idRequisicion,consecutivo,idSucursal) values (23664099,999998,6641)");
            Assert.Null(repositorio.buscar(new Requisicion { consecutivo = 999998, sucursal = new Sucursal { idSucursal = 6641 } }, TipoConexion.Default));
            Assert.Null(repositorio.buscarPorIdOrigen(664099, TipoConexion.Default));

            // The current branch is set here because guardar, which normally sets it, isn't
            // called.
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 6641 };
            var sinProductos = new Requisicion { idOrigen = 664003, sucursalOrigen = new Sucursal { idSucursal = 6642 }, areaOrigen = new Area { idArea = 1 }, sucursalDestino = new Sucursal { idSucursal = 6641 },
                areaDestino = new Area { idArea = 6643 }, solicita = "pedro", comentarios = "", comentariosEstatus = "", sucursal = new Sucursal { idSucursal = 6641 }, productosRequisicion = new List<ProductoRequisicion>() };
            Db.esperarNuevoId();
            // With no products guardar returns 0, and nothing can be found under that origin id
            // afterwards.
            Assert.Equal(0, repositorio.guardar(sinProductos, TipoConexion.Default));
            Assert.Null(repositorio.buscarPorIdOrigen(664003, TipoConexion.Default));
        }
    }
}
