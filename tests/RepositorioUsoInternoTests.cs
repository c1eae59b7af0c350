/*
 * Holds two test classes. The first covers uso interno records. Each is saved for sucursal 53 with
 * one line and gets a consecutivo, is found by consecutivo and type, and is cancelled; records of
 * type 1 take their line descriptions from refaccion rather than producto. The second covers venta
 * atípica, which is registered once per ticket and marks that ticket's product lines.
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
    public class RepositorioUsoInternoTests
    {
        private readonly RepositorioUsoInterno repositorio = new RepositorioUsoInterno();

        static RepositorioUsoInternoTests()
        {
            // Inserts the product and the refaccion that line items point to. The idProducto field
            // carries either id, depending on the record type.
            Db.execute("insert into producto (idProducto,codigoInterno,descripcion,cantidadVenta,productoReferencia) values (5301,'U5301','CINTA',1,5301)");
            Db.execute("insert into refaccion (idRefaccion,codigo,descripcion,fechaCreacion,fechaModificacion) values (5302,'R5302','FOCO',now(),now())");
        }

        /// <summary>
        /// Builds an unsaved record of the given type with one line of 2 at 10 for the given id. It
        /// also sets the cached current sucursal to 53.
        /// </summary>
        private UsoInterno nuevo(TipoUsoInterno tipo, long idProducto)
        {
            Db.esperarNuevoId();
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 53 };
            return new UsoInterno { sucursal = new Sucursal { idSucursal = 53 }, estatus = (EstatusUsoInterno)1, tipo = tipo, area = new Area { idArea = 4 }, solicita = "ANA", autoriza = "JEFE", entrega = "ALMACEN",
                comentarios = "", usuarioCreacion = "TEST", fechaCreacion = DateTime.Now,
                productosUsoInterno = new List<ProductoUsoInterno> { new ProductoUsoInterno { idProducto = idProducto, cantidad = 2, precio = 10, importe = 20 } } };
        }

        [Fact]
        public void usoInternoSeGuardaConConsecutivoSeBuscaYSeCancela()
        {
            var usoInterno = nuevo(TipoUsoInterno.Interno, 5301);
            // entityAdd returns the consecutivo and also writes it into the object passed in.
            int consecutivo = (int)repositorio.entityAdd(usoInterno, TipoConexion.Local);
            Assert.Equal(usoInterno.consecutivo, consecutivo);

            var leido = repositorio.buscar(consecutivo, TipoUsoInterno.Interno, TipoConexion.Local);
            Assert.Equal("CINTA", leido.productosUsoInterno.Single().descripcion);
            Assert.Equal(4, leido.area.idArea);

            leido.usuarioModificacion = "JEFE";
            leido.fechaModificacion = DateTime.Now;
            leido.comentariosEstatus = "ERROR";
            // cancelarUsoInterno takes the modification user, date and status comment set above,
            // and returns 1. The record then reads as CANCELADO.
            Assert.Equal(1, repositorio.cancelarUsoInterno(leido, TipoConexion.Local));
            Assert.Equal(EstatusUsoInterno.CANCELADO, repositorio.buscar(consecutivo, TipoUsoInterno.Interno, TipoConexion.Local).estatus);
        }

        [Fact]
        public void elDeTallerLlevaOtroFolioYSusProductosSonRefacciones()
        {
            // An Interno record is saved first, so both types have records when the type 1 record
            // is numbered.
            var interno = nuevo(TipoUsoInterno.Interno, 5301);
            repositorio.entityAdd(interno, TipoConexion.Local);
            var taller = nuevo((TipoUsoInterno)1, 5302);
            int consecutivo = (int)repositorio.entityAdd(taller, TipoConexion.Local);
            // For type 1 the line description comes from the refaccion row (FOCO).
            Assert.Equal("FOCO", repositorio.buscar(consecutivo, (TipoUsoInterno)1, TipoConexion.Local).productosUsoInterno.Single().descripcion);
            // An unknown consecutivo returns an object with idUsoInterno 0, not null.
            Assert.Equal(0, repositorio.buscar(consecutivo + 100, (TipoUsoInterno)1, TipoConexion.Local).idUsoInterno);
            // On the Internet connection entityAdd returns 0.
            Assert.Equal(0, repositorio.entityAdd(nuevo(TipoUsoInterno.Interno, 5301), TipoConexion.Internet));
        }
    }

    /// <summary>
    /// Tests venta atípica registration against producto_ticket rows inserted directly for ticket
    /// 540001.
    /// </summary>
    public class RepositorioVentaAtipicaTests
    {
        private readonly RepositorioVentaAtipica repositorio = new RepositorioVentaAtipica();

        [Fact]
        public void ventaAtipicaSeRegistraUnaVezYMarcaLosProductosDelElemento()
        {
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 54 };
            Db.execute("insert into producto_ticket (idTicket,idProducto,cantidad) values (540001,5401,1),(540001,5402,1)");
            // Before any registration, validarVentaAtipicaExistente returns an object with
            // idVentaAtipica 0.
            Assert.Equal(0, repositorio.validarVentaAtipicaExistente(540001, TipoConexion.Local).idVentaAtipica);

            var venta = new VentaAtipica { elemento = Elemento.Ticket, idElemento = 540001, consecutivoElemento = 7, fechaElemento = DateTime.Today, sucursal = new Sucursal { idSucursal = 54 },
                comentarios = "MAYOREO", usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, productosTicket = new List<ProductoTicket> { new ProductoTicket { idProducto = 5401 } } };
            // Registering the ticket with one product returns 1, and the stored comentarios are
            // found by ticket id.
            Assert.Equal(1, repositorio.entityAdd(venta, TipoConexion.Local));
            Assert.Equal("MAYOREO", repositorio.validarVentaAtipicaExistente(540001, TipoConexion.Local).comentarios);

            venta.productosTicket.Add(new ProductoTicket { idProducto = 5402 });
            // A second registration with both products returns 2. venta_atipica still has one row
            // for the ticket, while both producto_ticket rows have atipica set, so the sum is 2.
            Assert.Equal(2, repositorio.entityAdd(venta, TipoConexion.Local));
            Assert.Equal(2L, Convert.ToInt64(Db.scalar("select sum(atipica) from producto_ticket where idTicket=540001")));
            Assert.Equal(1L, Convert.ToInt64(Db.scalar("select count(*) from venta_atipica where idElemento=540001")));
        }
    }
}
