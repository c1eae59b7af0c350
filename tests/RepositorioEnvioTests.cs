/*
 * Drives RepositorioEnvio through the life of a shipment: registering it from a remision,
 * printing, going en route, delivering, paying, replicating trips, cancelling and deleting. The
 * constructor inserts product 990911 and sets the current branch to 919 and the user to ENVIOS9 in
 * UsuarioLoginCache. The repository uses these values when it records who delivered a shipment and
 * which branch receives it. The envio helper builds a shipment from origin 918 to 919 with one
 * product line, so each test supplies only the remision, the consecutivo and the shipment type.
 * Each test works on its own remision ids.
 */
using Common.Cache;
using Common.Catalogs;
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioEnvioTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this setup runs before each one. With
        /// insert ignore, the repeated product insert does not fail once the row exists.
        /// </summary>
        public RepositorioEnvioTests()
        {
            Db.execute("insert ignore into producto (idProducto,codigoInterno,descripcion,peso) values (990911,'I9-11','CEMENTO GRIS',50)");
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 919 };
            UsuarioLoginCache.username = "ENVIOS9";
        }

        /// <summary>
        /// The amounts agree with each other: 2 units at 180 give 360, and an abono of 100 leaves
        /// 260 restante. The dates are today and now, so queries bounded by today's date see the
        /// shipment.
        /// </summary>
        static Envio envio(long idRemision, int consecutivo, TipoEnvio tipo, long origen = 918) => new Envio
        {
            remision = new Remision { idRemision = idRemision, consecutivo = consecutivo }, fechaEntrega = DateTime.Today, sucursalOrigen = new Sucursal { idSucursal = origen },
            sucursalDestino = new Sucursal { idSucursal = 919 }, tipo = tipo, modoEnvio = new CatalogoModoEnvio { idModoEnvio = 1 }, total = 360, abono = 100, restante = 260,
            envia = "MOSTRADOR9", comentarios = "PORTON AZUL", estatus = FlujoPedido.PORPROCESAR, usuarioCreacion = "ENVIOS9", fechaCreacion = DateTime.Now, numeroViaje = 1,
            productosEnvio = new List<ProductoRemision> { new ProductoRemision { idProducto = 990911, cantidad = 2, cantidadEnviar = 2, precio = 180, importe = 360, subtotal = 360, total = 360 } }
        };

        [Fact]
        public void pedidosYCobrosEnElOrdenDeSusViajes()
        {
            // Three trips of one remision are inserted with trip numbers 3, 2, 1 and totals 30,
            // 20, 10. Results of 1, 2, 3 and 10, 20, 30 therefore show that both queries return
            // the trips in trip order, which here is the reverse of insertion.
            Db.execute("insert into envio (idEnvio,idRemision,consecutivo,idSucursalOrigen,idSucursalDestino,tipo,numeroViaje,total,fechaCreacion) values " +
                "(9916001,9916000,16,916,919,2,3,30,now()),(9916002,9916000,16,916,919,2,2,20,now()),(9916003,9916000,16,916,919,2,1,10,now())");
            var repositorio = new RepositorioEnvio();
            // pedidosEnviados is queried for origin branch 916 and limited to consecutivo 16.
            Assert.Equal(new[] { 1, 2, 3 }, repositorio.pedidosEnviados(916, DateTime.Today, DateTime.Today, TipoConexion.Nube, false, 16).Select(x => x.numeroViaje));
            // buscarEnviosCobro is queried for destination branch 919 and returns a DataTable, so
            // its rows are filtered in memory to this remision.
            var cobros = repositorio.buscarEnviosCobro(919, DateTime.Today, DateTime.Today, TipoConexion.Nube).Rows.Cast<DataRow>().Where(x => x["idRemision"].ToString() == "9916000");
            Assert.Equal(new[] { "10", "20", "30" }, cobros.Select(x => x["total"].ToString()));
        }

        [Fact]
        public void registraUnEnvioYLoLlevaPorSuFlujoHastaEntregarlo()
        {
            // The remision row has to exist for buscarRemisionEnvio to find it by id and
            // consecutivo.
            Db.execute("insert ignore into remision (idRemision,consecutivo,idSucursal,recibe,total,canal) values (991001,71,918,'OBRA',360,0)");
            var repositorio = new RepositorioEnvio();
            Assert.Equal(71, repositorio.buscarRemisionEnvio(new RemisionDTO { idRemision = 991001, consecutivo = 71 }, TipoConexion.Nube).consecutivo);
            long idEnvio = repositorio.entityAdd(envio(991001, 71, TipoEnvio.FRENTE), TipoConexion.Nube);
            // The generated shipment id is expected to begin with the digits 26.
            Assert.StartsWith("26", idEnvio.ToString());

            // buscarEnvioExistente finds shipments by remision, consecutivo and origin branch. A
            // newly added shipment starts unpaid.
            var existente = Assert.Single(repositorio.buscarEnvioExistente(new EnvioDTO { idRemision = 991001, consecutivo = 71, idSucursalOrigen = 918 }, TipoConexion.Nube));
            Assert.Equal(idEnvio, existente.idEnvio);
            Assert.False(existente.pagado);

            // solo se marca impreso si ya se imprimió
            Assert.Equal(0, repositorio.cambiarEstatusImpreso(idEnvio, TipoConexion.Nube));
            Assert.Equal(FlujoPedido.PORPROCESAR, repositorio.obtenerEstatusEnvio(idEnvio, TipoConexion.Nube));
            // Recording the print for the shipment and its remision lets the next call update the
            // status and return 1.
            repositorio.actualizarNumeroImpresionEnvioRemision(idEnvio, 991001, TipoConexion.Nube);
            Assert.Equal(1, repositorio.cambiarEstatusImpreso(idEnvio, TipoConexion.Nube));
            Assert.Equal(FlujoPedido.IMPRESO, repositorio.obtenerEstatusEnvio(idEnvio, TipoConexion.Nube));

            var enRuta = new Envio { idEnvio = idEnvio, estatus = FlujoPedido.ENRUTA, fechaEnRuta = DateTime.Now, observacionesSalida = "SALE",
                chofer = new Empleado { idEmpleado = 77 }, checador = new Empleado { idEmpleado = 78 }, camion = new Camion { idCamion = 5, costoViaje = 90 } };
            // Going en route stores the driver, checker and truck from the Envio passed in. Driver
            // 77 is read back after delivery.
            repositorio.cambiarEstatusEnRuta(enRuta, TipoConexion.Nube);
            // usuarioEntregado is not set on this Envio, so the ENVIOS9 asserted below comes from
            // the cached username.
            repositorio.cambiarEstatusEntregado(new Envio { idEnvio = idEnvio, estatus = FlujoPedido.ENTREGADO, fechaEntregado = DateTime.Now, observacionesEntrega = "OK",
                kmInicial = 3, kmFinal = 9, llegadaCliente = new TimeSpan(9, 0, 0), salidaCliente = new TimeSpan(9, 20, 0) }, TipoConexion.Nube);

            var entregado = repositorio.obtenerEnvioPorConsecutivo(new EnvioDTO { consecutivo = 71, idSucursalOrigen = 918, idSucursalDestino = 919, vieneDeVentana = true }, TipoConexion.Nube);
            Assert.Equal(FlujoPedido.ENTREGADO, entregado.estatus);
            Assert.Equal(77, entregado.chofer.idEmpleado);
            Assert.Equal("ENVIOS9", entregado.usuarioEntregado);
            Assert.Equal(new TimeSpan(9, 20, 0), entregado.salidaCliente);
            // After delivery, the status date read back equals the delivery date.
            Assert.Equal(entregado.fechaEntregado, entregado.fechaEstatus);
            // The description comes from the producto row inserted in the constructor for
            // idProducto 990911.
            Assert.Equal("CEMENTO GRIS", Assert.Single(entregado.productosEnvio).descripcion);
            Assert.Equal(919, entregado.remision.sucursal.idSucursal); // el destino es la sucursal actual

            // From the receiving side, the entry reports its type as the text FRENTE and
            // idSucursal as origin 918.
            var recibido = Assert.Single(repositorio.pedidosRecibidos(919, DateTime.Today, DateTime.Today, TipoConexion.Nube, 71));
            Assert.Equal("FRENTE", recibido.tipoCadena);
            Assert.Equal(918, recibido.idSucursal);
            Assert.Single(repositorio.pedidosEnviados(918, DateTime.Today, DateTime.Today, TipoConexion.Nube, false, 71));
            // The boolean argument selects cancelled shipments. The delivered shipment appears
            // with false and not with true, while the cancelled shipment in the next test appears
            // with true.
            Assert.Empty(repositorio.pedidosEnviados(918, DateTime.Today, DateTime.Today, TipoConexion.Nube, true, 71));

            // regresarFlujoRemisiones sets the shipment back to the given status and returns 1.
            Assert.Equal(1, repositorio.regresarFlujoRemisiones(idEnvio, FlujoPedido.ENRUTA, TipoConexion.Nube));
            Assert.Equal(FlujoPedido.ENRUTA, repositorio.obtenerEstatusEnvio(idEnvio, TipoConexion.Nube));
            // A consecutivo with no shipment gives null.
            Assert.Null(repositorio.obtenerEnvioPorConsecutivo(new EnvioDTO { consecutivo = 72, idSucursalOrigen = 918, idSucursalDestino = 919 }, TipoConexion.Nube));
        }

        [Fact]
        public void losViajesDelFrenteSeReplicanYAlCancelarSeBorran()
        {
            var repositorio = new RepositorioEnvio();
            var frente = envio(991002, 72, TipoEnvio.FRENTE);
            long idEnvio = repositorio.entityAdd(frente, TipoConexion.Nube);
            // Replicating to 3 trips returns 3, and afterwards the remision counts 3 trips in
            // total.
            Assert.Equal(3, repositorio.replicarEnvioViaje(idEnvio, 991002, 3, true, TipoConexion.Nube));
            Assert.Equal(3, repositorio.numeroViajesActual(991002, TipoConexion.Nube));
            Assert.Equal(0, repositorio.replicarEnvioViaje(idEnvio, 991002, 3, true, TipoConexion.Nube)); // ya existen

            // Only the first trip is delivered, so the summary below reports 1 delivered and 2
            // pending out of 3.
            repositorio.cambiarEstatusEntregado(new Envio { idEnvio = idEnvio, estatus = FlujoPedido.ENTREGADO, fechaEntregado = DateTime.Now }, TipoConexion.Nube);
            var informacion = repositorio.obtenerInformacionEnvio(idEnvio, false, TipoConexion.Nube);
            Assert.Equal(3, informacion.numeroDeViajes);
            // viajesEntregados is returned as preformatted text, leading dash and brackets
            // included, so the assertion compares the exact string.
            Assert.Equal(" - [ 1 entregados 2 pendientes ]", informacion.viajesEntregados);
            // The original shipment is labelled VIAJE NORMAL and the two replicated trips
            // FALTANTE.
            Assert.Equal(new[] { "VIAJE NORMAL", "FALTANTE", "FALTANTE" },
                repositorio.buscarEnvioExistente(new EnvioDTO { idRemision = 991002, consecutivo = 72, idSucursalOrigen = 918 }, TipoConexion.Nube).Select(x => x.tipoViaje));

            frente.idEnvio = idEnvio;
            frente.estatus = FlujoPedido.CANCELADO;
            frente.motivoCancelacion = "NO HAY QUIEN RECIBA";
            // Cancelling the FRENTE shipment returns 1 and removes the replicated trips, so the
            // trip count drops from 3 to 1. The remaining trip is then listed as cancelled.
            Assert.Equal(1, repositorio.cancelarEnvio(frente, TipoConexion.Nube));
            Assert.Equal(1, repositorio.numeroViajesActual(991002, TipoConexion.Nube));
            Assert.Single(repositorio.pedidosEnviados(918, DateTime.Today, DateTime.Today, TipoConexion.Nube, true, 72));
        }

        [Fact]
        public void elCobroPagaLaRemisionYElFrenteSoloElViaje()
        {
            // A minimal remision row is enough for the payment to update estatus, pagado and
            // sucursalPago.
            Db.execute("insert ignore into remision (idRemision,consecutivo,idSucursal) values (991003,73,918)");
            var repositorio = new RepositorioEnvio();
            var cobro = envio(991003, 73, TipoEnvio.COBRO);
            cobro.idEnvio = repositorio.entityAdd(cobro, TipoConexion.Nube);
            // The COBRO shipment is in destination branch 919's collection list as soon as it is
            // added.
            var cobros = repositorio.buscarEnviosCobro(919, DateTime.Today, DateTime.Today, TipoConexion.Nube);
            Assert.Contains(cobros.Rows.Cast<System.Data.DataRow>(), x => Convert.ToInt64(x["idEnvio"]) == cobro.idEnvio);

            cobro.estatus = FlujoPedido.ENTREGADO;
            cobro.fechaPago = DateTime.Now;
            cobro.usuarioPago = "CAJA9";
            cobro.remision.estatus = EstatusVentas.Pagada;
            cobro.remision.pagado = true;
            // Paying a COBRO also updates its remision. estatus is read back as 3, the value that
            // RepositorioMovimientoSucursalTests reads as Pagada, pagado as 1, and sucursalPago as
            // 919, the cached branch. The shipment itself is then marked paid.
            Assert.True(repositorio.cambiarEstatusPago(cobro, TipoConexion.Nube));
            Assert.Equal("3 1 919", Db.scalar("select concat(estatus,' ',pagado,' ',sucursalPago) from remision where idRemision=991003"));
            Assert.True(Assert.Single(repositorio.buscarEnvioExistente(new EnvioDTO { idRemision = 991003, consecutivo = 73, idSucursalOrigen = 918 }, TipoConexion.Nube)).pagado);

            var frente = envio(991004, 74, TipoEnvio.FRENTE);
            frente.idEnvio = 26991004; // con id propio: el generado solo cambia cada centésima de segundo
            repositorio.entityAdd(frente, TipoConexion.Nube);
            // For a FRENTE shipment the payment marks only the trip as paid, read back as SI, and
            // the shipment status stays at PORPROCESAR.
            frente.viajePagado = true;
            frente.remision.estatus = EstatusVentas.Pagada;
            Assert.True(repositorio.cambiarEstatusPago(frente, TipoConexion.Nube));
            Assert.Equal("SI", repositorio.buscarEnvioExistente(new EnvioDTO { idRemision = 991004, consecutivo = 74, idSucursalOrigen = 918 }, TipoConexion.Nube)[0].viajePagado);
            Assert.Equal(FlujoPedido.PORPROCESAR, repositorio.obtenerEstatusEnvio(frente.idEnvio, TipoConexion.Nube));
        }

        [Fact]
        public void unCobroDeOtraSucursalSoloSeMarcaYElDeLaMismaSeBorra()
        {
            var repositorio = new RepositorioEnvio();
            var ajeno = envio(991005, 75, TipoEnvio.COBRO);
            ajeno.idEnvio = repositorio.entityAdd(ajeno, TipoConexion.Nube);
            ajeno.estatus = FlujoPedido.PORELIMINAR;
            ajeno.usuarioModificacion = "ENVIOS9";
            // The shipment's origin, 918, differs from the branch 919 passed in, so the cobro is
            // only marked PORELIMINAR and its row is kept.
            Assert.True(repositorio.cambiarEstatusPorEliminarEnvioCobro(ajeno, 919, 1, TipoConexion.Nube));
            Assert.Equal(FlujoPedido.PORELIMINAR, repositorio.obtenerEstatusEnvio(ajeno.idEnvio, TipoConexion.Nube));

            // The remision of the branch's own cobro is inserted so that its deletion can be
            // checked below.
            Db.execute("insert ignore into remision (idRemision,consecutivo,idSucursal) values (991006,76,919)");
            var propio = envio(991006, 76, TipoEnvio.COBRO, 919);
            propio.idEnvio = 26991006;
            repositorio.entityAdd(propio, TipoConexion.Nube);
            // se borra en la sucursal y se repite en la nube (aquí la misma base: la repetición ya no borra nada)
            repositorio.cambiarEstatusPorEliminarEnvioCobro(propio, 919, 1, TipoConexion.Local);
            // The own-branch cobro is deleted together with its remision: shipment information
            // comes back null and no remision row remains.
            Assert.Null(repositorio.obtenerInformacionEnvio(propio.idEnvio, false, TipoConexion.Nube));
            Assert.Equal(0L, Db.scalar("select count(*) from remision where idRemision=991006"));
        }

        [Fact]
        public void insertaEnviosDeValidacionYEliminaLosDeUnaRemision()
        {
            var repositorio = new RepositorioEnvio();
            var validado = envio(991007, 77, TipoEnvio.FRENTE);
            validado.idEnvio = 26991007;
            // insertarEnvioValidacion keeps the given idEnvio and returns it.
            Assert.Equal(26991007, repositorio.insertarEnvioValidacion(validado, true, true, TipoConexion.Local));
            repositorio.insertarEnvioValidacion(validado, false, true, TipoConexion.Local); // los productos se reemplazan
            // After the second insert there is exactly one product line, and its precioCompra is
            // read back as -0.77.
            Assert.Equal(-0.77, Db.scalar("select precioCompra from producto_envio where idEnvio=26991007"));
            Assert.Equal(1L, Db.scalar("select count(*) from producto_envio where idEnvio=26991007"));

            // A remision with no FRENTE shipment gives 0. Remision 991007 gives 1, and afterwards
            // none of its envio rows remain.
            Assert.Equal(0, repositorio.eliminarEnvioExistente(991008, TipoEnvio.FRENTE, TipoConexion.Local));
            Assert.Equal(1, repositorio.eliminarEnvioExistente(991007, TipoEnvio.FRENTE, TipoConexion.Local));
            Assert.Equal(0L, Db.scalar("select count(*) from envio where idRemision=991007"));
            // This repository does not support entityList and throws NotSupportedException.
            Assert.Throws<NotSupportedException>(() => repositorio.entityList());
        }
    }
}
