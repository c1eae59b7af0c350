/*
 * Tests the supplier invoice payment repository. An invoice with one product line is added, read
 * back, marked paid and read again. A listing is then checked both by invoice number and by date
 * range, together with its ageing columns. The factura builder sets the due date to the invoice
 * date plus the payment terms in days, and that due date is what the ageing figures are measured
 * from.
 */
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
    public class RepositorioPagoLiquidacionTests
    {
        static PagoLiquidacion factura(string numero, DateTime fechaFactura, int condicionesPago) => new PagoLiquidacion
        {
            proveedor = new Proveedor { idProveedor = 880501 }, factura = numero, importe = 1160, condicionesPago = condicionesPago, fechaFactura = fechaFactura,
            fechaRevision = fechaFactura, fechaVencimiento = fechaFactura.AddDays(condicionesPago), estatus = EstatusEntidad.Activo, sucursal = new Sucursal { idSucursal = 1 },
            usuarioCreacion = "PAGOS8", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now
        };

        [Fact]
        public void registraBuscaYPagaUnaFactura()
        {
            // Supplier 880501 is tied to a persona whose three name parts the lookup later joins
            // into "ACEROS DEL NORTE".
            Db.execute("insert ignore into persona (idPersona,nombre,apellidoPaterno,apellidoMaterno) values (880501,'ACEROS','DEL','NORTE')");
            Db.execute("insert ignore into proveedor (idProveedor,idPersona) values (880501,880501)");
            Db.execute("insert ignore into producto (idProducto,codigoInterno,descripcion,cantidadVenta) values (880502,'LIQ-1','VARILLA 3/8',6)");
            var repositorio = new RepositorioPagoLiquidacion();
            var nueva = factura("F-8805", DateTime.Today, 30);
            nueva.productosPagoLiquidacion = new List<ProductoPagoLiquidacion> { new ProductoPagoLiquidacion { idProducto = 880502, cantidad = 4, precio = 250 } };
            // The generated id is expected to start with "34".
            long id = repositorio.entityAdd(nueva, TipoConexion.ORIGEN);
            Assert.StartsWith("34", id.ToString());

            var guardada = repositorio.buscarPagoLiquidacionPorId(id, TipoConexion.ORIGEN);
            Assert.Equal("ACEROS DEL NORTE", guardada.descripcionProveedor);
            // A line's importe is derived as cantidad times precio: 4 × 250 = 1000.
            Assert.Equal(new DateTime(1900, 1, 1), guardada.fechaPago); // pendiente: sin fecha de pago
            Assert.Equal(1000, guardada.productosPagoLiquidacion.Single().importe);
            Assert.Equal("VARILLA 3/8", guardada.productosPagoLiquidacion.Single().descripcion);

            guardada.estatusFactura = (EstatusPagoLiquidacion)1;
            guardada.fechaPago = DateTime.Today;
            guardada.productosPagoLiquidacion[0].cantidad = 2;
            Assert.Equal(id, repositorio.entityUpdate(guardada, TipoConexion.ORIGEN));
            var pagada = repositorio.buscarPagoLiquidacionPorId(id, TipoConexion.ORIGEN);
            Assert.Equal(DateTime.Today, pagada.fechaPago);
            Assert.Equal((EstatusPagoLiquidacion)1, pagada.estatusFactura);
            // With the quantity changed to 2 before the update, the line now reads 2 × 250 = 500.
            Assert.Equal(500, pagada.productosPagoLiquidacion.Single().importe);
            // An id with no invoice returns null.
            Assert.Null(repositorio.buscarPagoLiquidacionPorId(880500, TipoConexion.ORIGEN));
        }

        [Fact]
        public void listadoPorNumeroDeFacturaOPeriodoConAntiguedadDelVencimiento()
        {
            var repositorio = new RepositorioPagoLiquidacion();
            repositorio.entityAdd(factura("F-8806", DateTime.Today.AddDays(-75), 30), TipoConexion.ORIGEN);
            var conId = factura("F-8807", DateTime.Today.AddDays(-110), 10);
            // This invoice is added with its idPagoLiquidacion already set.
            conId.idPagoLiquidacion = 880507;
            repositorio.entityAdd(conId, TipoConexion.ORIGEN);

            var porNumero = repositorio.listadoFaturas(new ReporteDTO { numeroFacturaPagoLiquidacion = "F-8806" }, TipoConexion.ORIGEN).Single();
            // F-8806 is dated 75 days ago with 30-day terms, so it fell due 45 days ago; dias is
            // 45 and only the 31–60 column holds "a".
            Assert.Equal(45, porNumero.dias);
            Assert.Equal(new[] { "", "a", "", "" }, new[] { porNumero.c130, porNumero.c3160, porNumero.c6190, porNumero.c90 });

            var periodo = repositorio.listadoFaturas(new ReporteDTO { fechaInicio = DateTime.Today.AddDays(-111), fechaFin = DateTime.Today.AddDays(-109) }, TipoConexion.ORIGEN).Single();
            Assert.Equal("F-8807", periodo.factura);
            // F-8807 is dated 110 days ago with 10-day terms, so it is 100 days past due and lands
            // in the over-90 column; the range from 111 to 109 days ago selects it alone.
            Assert.Equal("a", periodo.c90);
        }
    }
}
