/*
 * Tests the ticket repository: saving a ticket with its products, reading it back with computed
 * totals and descriptions, and printing, paying and cancelling it. It also checks how unknown
 * tickets and tickets without products behave. The current sucursal and username in
 * UsuarioLoginCache are set first, and a payment later records that username as usuarioPago.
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
    public class RepositorioTicketTests
    {
        [Fact]
        public void guardaImprimePagaYCancelaUnTicket()
        {
            // Two products whose descriptions the saved ticket picks up by idProducto.
            Db.execute("insert into producto (idProducto,codigoInterno,descripcion,cantidadVenta,peso) values (770100,'I7-1','CUCHILLO I7',1,0.5),(770101,'I7-2','TABLA I7',2,1)");
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 7 };
            UsuarioLoginCache.username = "CAJA7";
            var repositorio = new RepositorioTicket();
            // No monto is set. The second line carries a promotion number and an alternative
            // description, and both change how its description reads back.
            var dto = repositorio.guardar(new Ticket { atiende = "ANA", estatus = EstatusVentas.ESPERA, usuarioCreacion = "CAJA7", fechaCreacion = DateTime.Now,
                productosTicket = new List<ProductoTicket> {
                    new ProductoTicket { idProducto = 770100, cantidad = 2, precio = 5, importe = 10, total = 10, idSucursal = 7 },
                    new ProductoTicket { idProducto = 770101, cantidad = 1, precio = 5.5, importe = 5.5, total = 5.5, idSucursal = 7, consecutivoPromocion = 3, descripcionAlternativa = "TABLA GRANDE" } } });
            // The generated idTicket is checked only by its leading "20". identificador is today's
            // date formatted as yyMMdd and parsed as an int.
            Assert.StartsWith("20", dto.idTicket.ToString());
            Assert.Equal(int.Parse(DateTime.Now.ToString("yyMMdd")), dto.identificador);

            // sin monto, el ticket toma la suma de sus productos
            var ticket = repositorio.getEntityByParameters(new Ticket { identificador = dto.identificador, consecutivo = dto.consecutivo, idSucursal = 7 });
            // A lookup by identificador, consecutivo and sucursal together finds the same ticket
            // that guardar created.
            Assert.Equal(dto.idTicket, ticket.idTicket);
            // The sum here is 10 + 5.5 = 15.5.
            Assert.Equal(15.5, ticket.monto);
            Assert.False(ticket.pagado);
            Assert.Equal(EstatusVentas.ESPERA, repositorio.obtenerEstatusTicket(dto.idTicket, 7, TipoConexion.Local));
            Assert.Equal("CUCHILLO I7", ticket.productosTicket.Single(x => x.idProducto == 770100).descripcion);
            // A line with a promotion number reads back as its alternative description followed by
            // *****PROMO*****.
            Assert.Equal("TABLA GRANDE*****PROMO*****", ticket.productosTicket.Single(x => x.idProducto == 770101).descripcion);

            // After one print and an ACTIVO payment, the ticket reads as printed once, paid, and
            // paid by the cached username.
            repositorio.actualizarNumeroImpresion(dto.idTicket);
            Assert.True(repositorio.pagar(dto.idTicket, EstatusVentas.ACTIVO));
            ticket = repositorio.getEntityByParameters(new Ticket { idTicket = dto.idTicket });
            Assert.Equal(1, ticket.numeroImpresion);
            Assert.True(ticket.impreso);
            Assert.True(ticket.pagado);
            Assert.Equal("CAJA7", ticket.usuarioPago);

            // en espera no queda pagado
            Assert.True(repositorio.pagar(dto.idTicket, EstatusVentas.ESPERA));
            Assert.False(repositorio.getEntityByParameters(new Ticket { idTicket = dto.idTicket }).pagado);

            // cancelar returns the ticket id and stores whatever status it is given, here the raw
            // value 9. obtenerEstatusTicket then returns that value unchanged.
            Assert.Equal(dto.idTicket, repositorio.cancelar(new Ticket { idTicket = dto.idTicket, motivoCancelacion = "ERROR", usuarioCancelacion = "CAJA7", fechaCancelacion = DateTime.Now, estatus = (EstatusVentas)9 }));
            Assert.Equal((EstatusVentas)9, repositorio.obtenerEstatusTicket(dto.idTicket, 7, TipoConexion.Local));
        }

        [Fact]
        public void unTicketCanceladoSeLeeConLaFechaDeSuCancelacion()
        {
            // Inserts a ticket with one product directly, so the cancellation date can be told
            // apart from the creation date.
            Db.execute("insert into ticket (idTicket,identificador,consecutivo,idSucursal,fechaCreacion) values (770197,1,2,7,'2031-01-02 10:00'); insert into producto (idProducto,codigoInterno) values (770102,'I17-1'); insert into producto_ticket (idTicket,idProducto,cantidad) values (770197,770102,1)");
            var repositorio = new RepositorioTicket();
            repositorio.cancelar(new Ticket { idTicket = 770197, motivoCancelacion = "ERROR", usuarioCancelacion = "CAJA17", fechaCancelacion = new DateTime(2031, 1, 5, 12, 0, 0), estatus = EstatusVentas.Cancelado });
            // The fechaCancelacion read back is the one passed to cancelar.
            Assert.Equal(new DateTime(2031, 1, 5, 12, 0, 0), repositorio.getEntityByParameters(new Ticket { idTicket = 770197 }).fechaCancelacion);
        }

        [Fact]
        public void ticketDesconocidoOSinProductos()
        {
            var repositorio = new RepositorioTicket();
            // An unknown ticket id reports ACTIVO as its status, and paying it returns false.
            Assert.Equal(EstatusVentas.ACTIVO, repositorio.obtenerEstatusTicket(770199, 7, TipoConexion.Local));
            Assert.False(repositorio.pagar(770199, EstatusVentas.ACTIVO));
            Db.execute("insert into ticket (idTicket,identificador,consecutivo,idSucursal,fechaCreacion) values (770198,1,1,7,now())");
            // A ticket row with no producto_ticket rows reads back as null.
            Assert.Null(repositorio.getEntityByParameters(new Ticket { idTicket = 770198 }));
        }
    }
}
