/*
 * Tests the payment repository. The tests cover paying and unpaying elements such as tickets,
 * payments that get a second copy depending on type and connection, consolidated payments that
 * group several elements under one id, deleting payments along with the ticket flags that follow,
 * and adjusting a user's available withdrawal amount. The pago builder fixes branch 1, payment
 * form 1 and consecutivoElemento 1, so tests vary only the element id, amount and type. Results
 * are checked partly through repository calls and partly by SQL counts and sums on the pago,
 * pago_consolidado, ticket and despago tables.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioPagoTests
    {
        static Pago pago(long idElemento, double monto, Elemento elemento = Elemento.Ticket) => new Pago
        {
            elemento = elemento, idElemento = idElemento, formaPago = new FormaPago { idFormaPago = 1 }, monto = monto,
            fecha = DateTime.Now, fechaElemento = DateTime.Today, maquina = "CAJA8", usuario = "PAGO8", consecutivoElemento = 1, idSucursal = 1
        };

        [Fact]
        public void pagaConsultaYDespagaUnElemento()
        {
            var repositorio = new RepositorioPago();
            // Before any payment exists, pagosElemento returns null rather than an empty table.
            Assert.Null(repositorio.pagosElemento(880001, TipoConexion.Local));
            Assert.True(repositorio.pagar(new List<Pago> { pago(880001, 100), pago(880001, 50.5) }, TipoConexion.Local));

            var pagos = repositorio.pagosElemento(880001, TipoConexion.Local);
            Assert.Equal(2, pagos.Rows.Count);
            // The two payments on the same ticket add up to 100 + 50.5 = 150.5.
            Assert.Equal(150.5, Convert.ToDouble(pagos.Compute("sum(monto)", "")));
            Assert.True(repositorio.elementoPagado(880001, Elemento.Ticket, 1, TipoConexion.Local));
            // elementoPagado also matches on the consecutive: the payments carry
            // consecutivoElemento 1, so asking for 2 gives false.
            Assert.False(repositorio.elementoPagado(880001, Elemento.Ticket, 2, TipoConexion.Local));

            int consecutivo = repositorio.despago(new Despago { elemento = Elemento.Ticket, idElemento = 880001, monto = 150.5, fechaElemento = DateTime.Today,
                maquina = "CAJA8", sucursal = new Sucursal { idSucursal = 8 }, consecutivoElemento = 1, usuarioCreacion = "PAGO8", fechaCreacion = DateTime.Now, motivo = "ERROR DE COBRO" }, TipoConexion.Local);
            // despago with a Despago returns a positive consecutive; the overload taking the
            // despago id reads back the same consecutive, element type, reason and branch 8.
            Assert.True(consecutivo > 0);
            var despago = repositorio.despago(Convert.ToInt64(Db.scalar("select idDespago from despago where idElemento=880001")), TipoConexion.Local);
            Assert.Equal(consecutivo, despago.consecutivo);
            Assert.Equal(Elemento.Ticket, despago.elemento);
            Assert.Equal("ERROR DE COBRO", despago.motivo);
            Assert.Equal(8, despago.sucursal.idSucursal);
        }

        [Fact]
        public void losPagosDeFrenteYDeReposicionEnPlantaSeGuardanTambienEnCentro()
        {
            var repositorio = new RepositorioPago();
            var frente = pago(880002, 10);
            frente.contieneFrente = true;
            // A contieneFrente payment on Local and a Reposicion payment on Planta are each
            // expected to leave two rows, while a Reposicion payment on Local leaves one.
            repositorio.pagar(new List<Pago> { frente }, TipoConexion.Local);
            repositorio.entityAdd(pago(880003, 10, Elemento.Reposicion), TipoConexion.Planta);
            repositorio.entityAdd(pago(880004, 10, Elemento.Reposicion), TipoConexion.Local);
            // Centro y Planta son aquí la misma base: cada copia es un renglón más
            Assert.Equal(2L, Db.scalar("select count(*) from pago where idElemento=880002"));
            Assert.Equal(2L, Db.scalar("select count(*) from pago where idElemento=880003"));
            Assert.Equal(1L, Db.scalar("select count(*) from pago where idElemento=880004"));

            var enCentro = pago(880005, 10);
            enCentro.contieneFrente = true;
            // Paid directly on Centro, a contieneFrente payment is written only once.
            repositorio.pagar(new List<Pago> { enCentro }, TipoConexion.Centro);
            Assert.Equal(1L, Db.scalar("select count(*) from pago where idElemento=880005"));
        }

        [Fact]
        public void pagoConsolidadoAgrupaElementosYDescuentaMontos()
        {
            var repositorio = new RepositorioPago();
            Assert.Null(repositorio.buscarPagoConsolidado(880010, TipoConexion.Local));
            var elementos = new List<PagoConsolidado>
            {
                new PagoConsolidado { elemento = Elemento.Remision, idElemento = 880010, monto = 30, fechaElemento = DateTime.Today, consecutivoElemento = 1, totalConsolidado = 50, usuario = "PAGO8" },
                new PagoConsolidado { elemento = Elemento.Remision, idElemento = 880011, monto = 20, fechaElemento = DateTime.Today, consecutivoElemento = 1, totalConsolidado = 50 }
            };
            // Both remisiones are grouped under one id starting with "32", and each carries
            // totalConsolidado 50 = 30 + 20.
            long idPagoConsolidado = repositorio.pagoConsolidado(elementos, TipoConexion.Local);
            Assert.StartsWith("32", idPagoConsolidado.ToString());

            // Looking up by either member (880011 here) returns both rows of the group.
            var consolidado = repositorio.buscarPagoConsolidado(880011, TipoConexion.Local);
            Assert.Equal(2, consolidado.Rows.Count);
            // Consolidating also counts each member as paid for its consecutive.
            Assert.True(repositorio.elementoPagado(880010, Elemento.Remision, 1, TipoConexion.Local));

            // el pago del consolidado lleva el id del consolidado como elemento
            var pagoConsolidado = pago(idPagoConsolidado, 50);
            pagoConsolidado.idSucursal = 8;
            repositorio.entityAdd(pagoConsolidado, TipoConexion.Local);
            // Lowering by 20 for branch 8 takes the consolidated payment's monto from 50 to 30 and
            // totalConsolidado to 30; the payment's idSucursal was set to 8 to match this call.
            repositorio.actualizarMontoPagoConsolidado(idPagoConsolidado, 8, 20, TipoConexion.Local);
            Assert.Equal(30.0, Db.scalar($"select monto from pago where idElemento={idPagoConsolidado}"));
            Assert.Equal(30.0, Db.scalar($"select max(totalConsolidado) from pago_consolidado where idPagoConsolidado={idPagoConsolidado}"));
        }

        [Fact]
        public void despagarUnTicketBorraSusPagosYLoDejaSinPagar()
        {
            Db.execute("insert into ticket (idTicket,identificador,consecutivo,idSucursal,pagado,estatus,fechaPago) values (880020,1,1,1,1,2,now()),(880021,1,1,1,1,2,now()),(880022,1,1,1,1,2,now())");
            var repositorio = new RepositorioPago();
            var otroConsecutivo = pago(880020, 5);
            otroConsecutivo.consecutivoElemento = 2;
            // Ticket 880020 gets payments of 10 and 20 on consecutive 1 and 5 on consecutive 2.
            repositorio.pagar(new List<Pago> { pago(880020, 10), pago(880020, 20), otroConsecutivo }, TipoConexion.Local);

            // Deleting consecutive 1 returns 1, removes both the 10 and the 20, and leaves a sum
            // of 5; the ticket's pagado and estatus both become 0.
            Assert.Equal(1, repositorio.eliminarPago(880020, Elemento.Ticket, 1, 1, TipoConexion.Local));
            Assert.Equal(5.0, Db.scalar("select sum(monto) from pago where idElemento=880020"));
            Assert.Equal("0 0", Db.scalar("select concat(pagado,' ',estatus) from ticket where idTicket=880020"));

            var consolidados = new List<PagoConsolidado>
            {
                new PagoConsolidado { elemento = Elemento.Ticket, idElemento = 880021, monto = 10, consecutivoElemento = 1, totalConsolidado = 25 },
                new PagoConsolidado { elemento = Elemento.Ticket, idElemento = 880022, monto = 15, consecutivoElemento = 1, totalConsolidado = 25 }
            };
            long idPagoConsolidado = repositorio.pagoConsolidado(consolidados, TipoConexion.Local);
            // Removing 880021 with amount 10 leaves only 880022 in the group; 880021 goes back to
            // unpaid with a null fechaPago, while 880022 stays paid.
            Assert.True(repositorio.eliminarPagoConsolidado(880021, Elemento.Ticket, 1, 1, idPagoConsolidado, 10, TipoConexion.Local) > 0);
            Assert.Equal("880022", Db.scalar($"select group_concat(idElemento) from pago_consolidado where idPagoConsolidado={idPagoConsolidado}").ToString());
            Assert.Equal("0 0 1", Db.scalar("select concat(pagado,' ',estatus,' ',fechaPago is null) from ticket where idTicket=880021"));
            Assert.Equal("1", Db.scalar("select concat(pagado) from ticket where idTicket=880022"));
        }

        [Fact]
        public void ajustaElMontoDisponibleDeRetiroDelUsuario()
        {
            var fecha = new DateTime(2088, 1, 2);
            Db.execute("insert into retiro_diario (identificador,montoActual,idSucursal,usuarioCreacion,usuarioReportar) values (880102,500,1,'AJUSTE8','AJUSTE8'),(880102,90,1,'OTRO8','OTRO8')");
            var repositorio = new RepositorioPago();
            // Both users with withdrawal rows are listed, in the order their rows were inserted.
            Assert.Equal(new[] { "AJUSTE8", "OTRO8" }, new[] { repositorio.usuariosAjusteRetiro(fecha).Rows[0][0], repositorio.usuariosAjusteRetiro(fecha).Rows[1][0] });
            Assert.Equal(500, repositorio.montoDisponibleRetiro(fecha, "AJUSTE8"));
            // Adjusting by 120 takes AJUSTE8 from 500 to 380 and returns the new amount; a user
            // with no row returns 0.
            Assert.Equal(380, repositorio.ajustarMontoDisponibleRetiro(fecha, "AJUSTE8", 120));
            Assert.Equal(0, repositorio.ajustarMontoDisponibleRetiro(fecha, "NADIE8", 120));
        }
    }
}
