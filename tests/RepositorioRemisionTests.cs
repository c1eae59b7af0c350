/*
 * Exercises RepositorioRemision across a remision's life: saving and reading, printing, the
 * delivery flow, payment, billing concepts, quotations turned into remisiones, cancel and
 * rehabilitate, extra trips and their products, user assignment, comments, and editing products.
 * The constructor seeds two products and sets branch 909 before each test. The remision helper
 * builds a two-line remision for a client. Each test saves one with guardar and then drives the
 * other methods with the returned idRemision or consecutivo. A few checks read tables directly
 * through Db.scalar.
 */
using Common.Cache;
using Common.Catalogs;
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
    public class RepositorioRemisionTests
    {
        public RepositorioRemisionTests()
        {
            // The rebar has a null codigoFiscal, so only the cement appears among the billing
            // concepts. The cement's weight of 50 is read back through buscar.
            Db.execute("insert ignore into producto (idProducto,codigoInterno,descripcion,precioVenta,peso,codigoFiscal) values (990901,'I9-1','CEMENTO GRIS',180,50,'30111601'),(990902,'I9-2','VARILLA 3/8',95,7,null)");
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 909 };
        }

        /// <summary>
        /// Importe, subtotal and total are all cantidad times precio; for example, 2 × 180 gives
        /// 360.
        /// </summary>
        static ProductoRemision producto(long idProducto, double cantidad, double precio) => new ProductoRemision
        {
            idProducto = idProducto, cantidad = cantidad, precio = precio, importe = cantidad * precio, subtotal = cantidad * precio, total = cantidad * precio, descripcionAlternativa = ""
        };

        /// <summary>
        /// monto and total of 455 match the two lines: 2 × 180 + 95.
        /// </summary>
        static Remision remision(long idCliente, AccionesRemision accion = AccionesRemision.Guardar, EstatusVentas estatus = EstatusVentas.Generada) => new Remision
        {
            accion = accion, estatus = estatus, tipo = new CatalogoTipoRemision { idTipo = 1 }, cliente = new Cliente { idCliente = idCliente }, domicilio = new Domicilio { idDomicilio = 9 },
            fechaEntrega = DateTime.Today.AddDays(1), sucursal = new Sucursal { idSucursal = 909 }, recibe = "obra sur", atiende = "ventas9", comentarios = "", usuarioPago = "",
            monto = 455, total = 455, usuarioCreacion = "VENTAS9", fechaCreacion = DateTime.Now,
            productosRemision = new List<ProductoRemision> { producto(990901, 2, 180), producto(990902, 1, 95) }
        };

        [Fact]
        public void guardaBuscaImprimeAvanzaElFlujoYPagaUnaRemision()
        {
            var repositorio = new RepositorioRemision();
            // The test expects remision ids to begin with "20". A generated remision gets a
            // consecutivo above 0.
            RemisionDTO guardada = repositorio.guardar(remision(990910), TipoConexion.Local);
            Assert.StartsWith("20", guardada.idRemision.ToString());
            Assert.True(guardada.consecutivo > 0);

            // Looking up by consecutivo alone finds the same remision. recibe comes back in upper
            // case, and the lines come back in the order they were saved.
            var buscada = repositorio.buscar(new RemisionDTO { consecutivo = guardada.consecutivo }, TipoConexion.Local);
            Assert.Equal(guardada.idRemision, buscada.idRemision);
            Assert.Equal("OBRA SUR", buscada.recibe);
            Assert.Equal(new[] { "CEMENTO GRIS", "VARILLA 3/8" }, buscada.productosRemision.Select(x => x.descripcion));
            Assert.Equal(50, buscada.productosRemision[0].peso);
            Assert.Equal(FlujoPedido.Generado, buscada.flujo.estatus);
            Assert.Equal(1, buscada.numeroDeViajes);
            Assert.False(repositorio.remisionImpresa(guardada.idRemision, TipoConexion.Local));

            // Recording a print marks the remision as printed and moves its flow to Impreso.
            repositorio.actualizarNumeroImpresion(guardada.idRemision, "LASER9", EstatusVentas.Generada);
            Assert.True(repositorio.remisionImpresa(guardada.idRemision, TipoConexion.Local));
            Assert.Equal(FlujoPedido.Impreso, repositorio.obtenerFlujoRemision(guardada.idRemision, TipoConexion.Local));

            // Route data goes in first, delivery data second. The driver from the first call is
            // still there after the second, and the kilometres give 25 - 10 = 15.
            repositorio.updateFlujoPedido(new FlujoRemision { idRemision = guardada.idRemision, numeroViaje = 1, estatus = FlujoPedido.Ruta, observacionSalida = "sale",
                chofer = new Empleado { idEmpleado = 77 }, checador = new Empleado { idEmpleado = 78 }, camion = new Camion { idCamion = 5, costoViaje = 120 } }, TipoConexion.Local);
            repositorio.updateFlujoPedido(new FlujoRemision { idRemision = guardada.idRemision, numeroViaje = 1, estatus = FlujoPedido.Entregado, observacionEntrega = "ok",
                kmInicial = 10, kmFinal = 25, llegadaCliente = new TimeSpan(10, 30, 0), salidaCliente = new TimeSpan(11, 0, 0) }, TipoConexion.Local);
            var flujo = repositorio.obtenerFlujoRemision(guardada.idRemision, 1, TipoConexion.Local, false);
            Assert.Equal(FlujoPedido.Entregado, flujo.estatus);
            Assert.Equal(77, flujo.chofer.idEmpleado);
            Assert.Equal(15, flujo.kmFinal - flujo.kmInicial);
            Assert.Equal(new TimeSpan(10, 30, 0), flujo.llegadaCliente);

            // Paying sets the status to Pagada and also sets pagado on the flow row.
            Assert.True(repositorio.pagar(guardada.idRemision, "CAJA9", 909, EstatusVentas.Pagada, TipoConexion.Local));
            var pago = repositorio.obtenerInformacionPago(guardada.idRemision, 909, TipoConexion.Local);
            Assert.True(pago.pagado);
            Assert.Equal(EstatusVentas.Pagada, repositorio.obtenerEstatusRemision(guardada.idRemision, 909, TipoConexion.Local));
            Assert.Equal(1L, Convert.ToInt64(Db.scalar($"select pagado from flujo_remision where idRemision={guardada.idRemision}")));

            var conceptos = repositorio.conceptosFacturarRemision(guardada.idRemision, TipoConexion.Local).ToList();
            Assert.Equal("30111601", Assert.Single(conceptos).ClaveProdServ); // la varilla no tiene clave fiscal
        }

        [Fact]
        public void unaRemisionDesconocidaNoTieneEstatusNiFlujoNiPago()
        {
            var repositorio = new RepositorioRemision();
            // An unknown remision gives null for buscar, pago and cotizaciones, Cotizada as its
            // status and Desconocido as its flow.
            Assert.Null(repositorio.buscar(new RemisionDTO { idRemision = 990999 }, TipoConexion.Local));
            Assert.Equal(EstatusVentas.Cotizada, repositorio.obtenerEstatusRemision(990999, 909, TipoConexion.Local));
            Assert.Equal(FlujoPedido.Desconocido, repositorio.obtenerFlujoRemision(990999, TipoConexion.Local));
            Assert.Null(repositorio.obtenerInformacionPago(990999, 909, TipoConexion.Local));
            Assert.Null(repositorio.buscarCotizacionesVigentes(990999, TipoConexion.Local));
        }

        [Fact]
        public void unaCotizacionNoTieneFlujoHastaQueSeGeneraLaRemision()
        {
            var repositorio = new RepositorioRemision();
            // A quotation gets a numeroCotizacion but consecutivo 0, and no flow.
            var cotizacion = remision(990920, AccionesRemision.ModificarViejas, EstatusVentas.Cotizada);
            RemisionDTO guardada = repositorio.guardar(cotizacion, TipoConexion.Local);
            Assert.True(guardada.numeroCotizacion > 0);
            Assert.Equal(0, guardada.consecutivo);
            Assert.Equal(FlujoPedido.Desconocido, repositorio.obtenerFlujoRemision(guardada.idRemision, TipoConexion.Local));
            var vigente = Assert.Single(repositorio.buscarCotizacionesVigentes(990920, TipoConexion.Local));
            Assert.Equal(guardada.numeroCotizacion, vigente.numeroCotizacion);
            // The quotation saved today appears in today's list with status Cotizada.
            Assert.Contains(repositorio.listaPresupuestosRemisiones(new RemisionDTO { fechaInicio = DateTime.Today, fechaFin = DateTime.Today }, TipoConexion.Local),
                x => x.idRemision == guardada.idRemision && x.estatus == EstatusVentas.Cotizada);

            // modificar una cotización ya guardada reemplaza sus productos
            cotizacion.productosRemision = new List<ProductoRemision> { producto(990902, 3, 95) };
            repositorio.guardar(cotizacion, TipoConexion.Local);
            // The comparison with 1L holds only if the count comes back as a boxed long.
            Assert.Equal(1L, Db.scalar($"select count(*) from producto_remision where idRemision={guardada.idRemision}"));

            // generarRemision stores the given text as comentarios and turns the quotation into a
            // Generada remision. With soloRemision set, buscar leaves productosRemision null.
            int consecutivo = repositorio.generarRemision(cotizacion, "YA VA");
            Assert.True(consecutivo > 0);
            var generada = repositorio.buscar(new RemisionDTO { idRemision = guardada.idRemision, soloRemision = true }, TipoConexion.Local);
            Assert.Equal(EstatusVentas.Generada, generada.estatus);
            Assert.Equal("YA VA", generada.comentarios);
            Assert.Null(generada.productosRemision);
            // The first registrarFlujo call returns a value.
            Assert.NotNull(repositorio.registrarFlujo(generada, false, TipoConexion.Local));
            Assert.Null(repositorio.registrarFlujo(generada, false, TipoConexion.Local)); // ya tiene flujo
        }

        [Fact]
        public void cancelaYRehabilitaSegunSiEstabaPagadaEImpresa()
        {
            var repositorio = new RepositorioRemision();
            var nueva = remision(990930);
            RemisionDTO guardada = repositorio.guardar(nueva, TipoConexion.Local);
            // guardar returns a DTO, so its idRemision is copied onto the Remision, which cancelar
            // and rehabilitar take.
            nueva.idRemision = guardada.idRemision;
            nueva.estatus = EstatusVentas.Cancelada;
            nueva.motivoCancelacion = "ERROR";
            repositorio.cancelar(nueva);
            Assert.Equal(EstatusVentas.Cancelada, repositorio.obtenerEstatusRemision(nueva.idRemision, 909, TipoConexion.Local));

            nueva.pagado = true;
            nueva.impreso = true;
            // With pagado and impreso set, rehabilitation restores Pagada and the Impreso flow
            // instead of going back to Generada.
            Assert.True(repositorio.rehabilitar(nueva) > 0);
            Assert.Equal(EstatusVentas.Pagada, repositorio.obtenerEstatusRemision(nueva.idRemision, 909, TipoConexion.Local));
            Assert.Equal(FlujoPedido.Impreso, repositorio.obtenerFlujoRemision(nueva.idRemision, TipoConexion.Local));
        }

        [Fact]
        public void losViajesSeReplicanLlevanProductosYSeRegresan()
        {
            var repositorio = new RepositorioRemision();
            long id = repositorio.guardar(remision(990940), TipoConexion.Local).idRemision;
            // Replicating up to trip 3 as faltante adds trips 2 and 3, so the first trip stays
            // "VIAJE NORMAL" and the other two are "FALTANTE".
            repositorio.replicarFlujo(new FlujoRemision { idRemision = id, numeroViaje = 3, esFaltante = true }, TipoConexion.Local);
            Assert.Equal(3, repositorio.numeroViajesActual(id, TipoConexion.Local));
            var flujos = repositorio.obtenerFlujosRemision(id, 909, TipoConexion.Local);
            Assert.Equal(new[] { "VIAJE NORMAL", "FALTANTE", "FALTANTE" }, flujos.Select(x => x.tipoViaje));

            var viaje = new List<ProductoEnvio> { new ProductoEnvio { idProducto = 990901, cantidad = 2, cantidadEnviar = 1, precio = 180, total = 180, idProductoRemision = 1 } };
            // Saving products for trip 2 makes that trip "COMPLETA". With 0 as the trip argument,
            // productosEnvioTotales lists the cement line.
            repositorio.guardarProductosEnvioRemision(id, 2, viaje, TipoElemento.Remision, 0, 0, 0, TipoConexion.Local);
            Assert.Equal("COMPLETA", repositorio.obtenerFlujoRemision(id, 2, TipoConexion.Local, false).viajeCompleto);
            Assert.Equal("CEMENTO GRIS", repositorio.productosEnvioTotales(id, 0, TipoConexion.Local).Single().descripcion);

            repositorio.pagarNoPagarViaje(id, 2, TipoElemento.Remision, true, TipoConexion.Local);
            // With trip 1 set to Entregado out of 3 trips, the summary reads 1 delivered and 2
            // pending and uses DarkOrange.
            repositorio.regresarFlujoRemisiones(id, FlujoPedido.Entregado, 1, TipoConexion.Local);
            var buscada = repositorio.buscar(new RemisionDTO { idRemision = id }, TipoConexion.Local);
            Assert.Equal(3, buscada.numeroDeViajes);
            Assert.Equal(" - [ 1 entregados 2 pendientes ]", buscada.viajesEntregados);
            Assert.Equal(System.Drawing.Color.DarkOrange, buscada.colorEntregados);

            // un viaje completo no se elimina; marcado incompleto pierde sus productos y ya se puede eliminar
            Assert.Equal(0, repositorio.eliminarFlujoEnvio(id, 2, TipoElemento.Remision, TipoConexion.Local));
            // After trip 2 is marked incomplete its products are gone, so it can then be deleted.
            // Deleting all trips leaves a trip count of 1.
            repositorio.marcarIncompletoFlujoEnvio(id, 2, TipoElemento.Remision, TipoConexion.Local);
            Assert.Null(repositorio.productosEnvioTotales(id, 2, TipoConexion.Local));
            Assert.Equal(1, repositorio.eliminarFlujoEnvio(id, 2, TipoElemento.Remision, TipoConexion.Local));
            repositorio.eliminarTodoFlujoEnvio(id, TipoElemento.Remision, TipoConexion.Local);
            Assert.Equal(1, repositorio.numeroViajesActual(id, TipoConexion.Local));
        }

        [Fact]
        public void asignaUnViajeAUnUsuarioMientrasNoTermina()
        {
            var repositorio = new RepositorioRemision();
            var guardada = repositorio.guardar(remision(990950), TipoConexion.Local);
            // validarAsignacion gives three results: "" when no one is assigned, the user's name
            // while assigned, and null once the flow is set back to NoEntregado.
            Assert.Equal("", repositorio.validarAsignacion(TipoElemento.Remision, guardada.idRemision, 1, TipoConexion.Local));
            repositorio.asignarElemento(TipoElemento.Remision, guardada.idRemision, 1, "CHECADOR9", TipoConexion.Local);
            Assert.Equal("CHECADOR9", repositorio.validarAsignacion(TipoElemento.Remision, guardada.idRemision, 1, TipoConexion.Local));
            // The assignment shows the remision's consecutivo as text and its flow status as
            // "Generado".
            var asignada = Assert.Single(repositorio.asignacionesUsuario("CHECADOR9"));
            Assert.Equal(guardada.consecutivo.ToString(), asignada.Consecutivo);
            Assert.Equal("Generado", asignada.Estatus);

            repositorio.regresarFlujoRemisiones(guardada.idRemision, FlujoPedido.NoEntregado, 1, TipoConexion.Local);
            Assert.Null(repositorio.validarAsignacion(TipoElemento.Remision, guardada.idRemision, 1, TipoConexion.Local));
            Assert.Empty(repositorio.asignacionesUsuario("CHECADOR9"));
        }

        [Fact]
        public void porLaConexionExternaSeAsignaYSePagaElEnvio()
        {
            // The envio row is inserted directly, so the external connection works on this row
            // alone. Paying sets viajePagado to 1 and leaves viajeCompleto at 0.
            Db.execute("insert into envio (idEnvio,idRemision,numeroViaje) values (990990,990990,1)");
            var repositorio = new RepositorioRemision();
            repositorio.asignarElemento(TipoElemento.Remision, 990990, 1, "CHOFER9", TipoConexion.Externa);
            Assert.Equal("CHOFER9", repositorio.validarAsignacion(TipoElemento.Remision, 990990, 1, TipoConexion.Externa));
            repositorio.pagarNoPagarViaje(990990, 1, TipoElemento.Remision, true, TipoConexion.Externa);
            Assert.Equal("1 0", Db.scalar("select concat(viajePagado,' ',viajeCompleto) from envio where idEnvio=990990"));
        }

        [Fact]
        public void guardaCambiaYEliminaComentarios()
        {
            var repositorio = new RepositorioRemision();
            var comentario = new ComentarioRemision { idRemision = 990960, comentarios = "LLAMAR ANTES", usuarioCreacion = "VENTAS9", fechaCreacion = DateTime.Now, elemento = Elemento.Remision };
            // Saving a new comment returns 1.
            Assert.Equal(1, repositorio.guardarComentarios(comentario, TipoConexion.Local));
            // la lista junta los comentarios de la sucursal y los de la nube (aquí la misma base)
            var lista = repositorio.listaComentarios(990960, Elemento.Remision, TipoConexion.Local).ToList();
            // Both sources are the same database here, so the one saved comment comes back twice,
            // numbered 1 and 2.
            Assert.Equal(new[] { 1, 2 }, lista.Select(x => x.consecutivo));
            // With idComentarioRemision set, guardarComentarios updates the existing comment
            // instead of adding one.
            comentario.idComentarioRemision = lista[0].idComentarioRemision;
            comentario.comentarios = "NO LLAMAR";
            repositorio.guardarComentarios(comentario, TipoConexion.Local);
            Assert.Equal("NO LLAMAR", repositorio.listaComentarios(990960, Elemento.Remision, TipoConexion.Local).First().comentarios);
            // Comments are kept per element type, so asking for Ticket gives an empty list.
            Assert.Empty(repositorio.listaComentarios(990960, Elemento.Ticket, TipoConexion.Local));
            Assert.Equal(1, repositorio.eliminarComentarios(comentario.idComentarioRemision, TipoConexion.Local));
        }

        [Fact]
        public void cambiarDatosActualizaLaRemisionSusProductosYElFleteExpress()
        {
            // The three freight products are told apart by their codes; the express one is
            // described as FLETE EXPRESS.
            Db.execute("insert ignore into producto (idProducto,codigoInterno,descripcion) values (990997,'999999','FLETE'),(990998,'9999999','FLETE DOMINGO'),(990999,'99999999','FLETE EXPRESS')");
            var repositorio = new RepositorioRemision();
            var nueva = remision(990970);
            var guardada = repositorio.guardar(nueva, TipoConexion.Local);
            var buscada = repositorio.buscar(new RemisionDTO { idRemision = guardada.idRemision }, TipoConexion.Local);
            buscada.recibe = "OTRO";
            buscada.envioExpress = true;
            buscada.envio = 150;
            // The line with quantity 0 is dropped, the changed line keeps its new quantity, and
            // the new line is appended.
            buscada.productosRemision[0].cantidad = 0;               // se quita
            buscada.productosRemision[1].cantidad = 4;               // se cambia
            buscada.productosRemision.Add(producto(990901, 1, 180)); // se agrega
            // With envioExpress set, saving also appends a FLETE EXPRESS line whose total is the
            // envio amount of 150, as the last-line check below shows.
            Assert.True(repositorio.cambiarDatos(buscada, true, false, false, TipoConexion.Local) > 0);

            var cambiada = repositorio.buscar(new RemisionDTO { idRemision = guardada.idRemision }, TipoConexion.Local);
            Assert.Equal("OTRO", cambiada.recibe);
            Assert.True(cambiada.envioExpress);
            Assert.Equal(new[] { "VARILLA 3/8:4", "CEMENTO GRIS:1", "FLETE EXPRESS:1" }, cambiada.productosRemision.Select(x => x.descripcion + ":" + x.cantidad));
            Assert.Equal(150, cambiada.productosRemision.Last().total);
        }
    }
}
