/*
 * Covers the repository that moves data between a branch and the central database: execution
 * records, remisiones, traspasos, inventory, envios and workshop orders. Several tests read rows
 * on the Local connection, edit or extend them in memory, and pass the lists back. The insertar,
 * validar and registrar methods then compare those lists with what the Nube connection holds. The
 * rows belong to branch 929 and the fixed day in dia, so queries by branch and date pick them out.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioMovimientoSucursalTests
    {
        /// <summary>
        /// dia is used both as the date of the records and as the day to read, and the inserted
        /// timestamps fall on that same day.
        /// </summary>
        static readonly DateTime dia = new DateTime(2031, 9, 9);

        [Fact]
        public void registraMovimientosYValidaSiYaSeEjecutaron()
        {
            var repositorio = new RepositorioMovimientoSucursal();
            var movimiento = new MovimientoSucursal { idMovimientoSucursal = 9290001, modoMovimiento = ModoMovimiento.Descargar, identificador = 929, idSucursal = 929,
                fecha = dia, registros = 12, usuarioCreacion = "BATCH9", fechaCreacion = DateTime.Now };
            // validarEjecucionExistente is false until the movement id is registered. entityAdd
            // returns that id on the first insert and 0 on a repeat.
            Assert.False(repositorio.validarEjecucionExistente(9290001, TipoConexion.Nube));
            Assert.Equal(9290001, repositorio.entityAdd(movimiento, TipoConexion.Nube));
            Assert.True(repositorio.validarEjecucionExistente(9290001, TipoConexion.Nube));
            Assert.Equal(0, repositorio.entityAdd(movimiento, TipoConexion.Nube)); // no se registra dos veces

            // listaMovimientos filters by mode and identifier: Descargar finds the one record with
            // its registros and date, and Migrar finds none.
            var lista = repositorio.listaMovimientos(ModoMovimiento.Descargar, 929, TipoConexion.Nube).ToList();
            Assert.Equal(12, Assert.Single(lista).registros);
            Assert.Equal(dia, lista[0].fecha);
            Assert.Empty(repositorio.listaMovimientos(ModoMovimiento.Migrar, 929, TipoConexion.Nube));
        }

        [Fact]
        public void lasRemisionesDeLaSucursalSeValidanYSeCopianALaCentral()
        {
            // Remision 9290101 has a flujo_remision row with estatus 1 and 9290102 has none. Their
            // estatus values are 0 and 3.
            Db.execute("insert into remision (idRemision,consecutivo,idSucursal,idCliente,fechaCreacion,total,estatus) values (9290101,1,929,9290900,'2031-09-09 10:00',100,0),(9290102,2,929,9290900,'2031-09-09 11:00',50,3);" +
                "insert into flujo_remision (idRemision,numeroViaje,estatus) values (9290101,1,1)");
            var repositorio = new RepositorioMovimientoSucursal();
            var remisiones = repositorio.remisionesSucursal(dia, TipoConexion.Local).Where(x => x.idSucursal == 929).ToList();
            // estatusFlujo comes from flujo_remision: the row with estatus 1 reads as Impreso and
            // the missing row as Desconocido. Remision estatus 3 reads as Pagada.
            Assert.Equal(new[] { FlujoPedido.Impreso, FlujoPedido.Desconocido }, remisiones.Select(x => x.estatusFlujo).ToArray());
            Assert.Equal(EstatusVentas.Pagada, remisiones[1].estatus);

            var nueva = new RemisionSucursal { idRemision = 9290103, consecutivo = 3, idSucursal = 929, idCliente = 9290900, fechaCreacion = dia, total = 70, estatusFlujo = FlujoPedido.Entregado };
            remisiones.Add(nueva);
            remisiones.Add(new RemisionSucursal { idRemision = 9290199, consecutivo = 1, idSucursal = 930 }); // de otra sucursal: no cuenta
            // Only 9290103 is missing centrally. The two remisiones read above already exist
            // there, and the branch 930 entry is not considered for branch 929.
            Assert.Equal(9290103, Assert.Single(repositorio.remisionesNoExistentes(remisiones, 929, TipoConexion.Nube)).idRemision);
            // insertarRemisionesValidar inserts what branch 929 is missing, after which nothing is
            // missing.
            Assert.True(repositorio.insertarRemisionesValidar(remisiones, 929));
            Assert.Empty(repositorio.remisionesNoExistentes(remisiones, 929, TipoConexion.Nube));
            // Take(3) leaves out the branch 930 entry.
            Assert.Equal(0, repositorio.registrarRemisionSucursalFaltantes(remisiones.Take(3), TipoConexion.Nube)); // ya están todas

            nueva.estatus = EstatusVentas.Cancelada;
            repositorio.registrarRemisionSucursal(nueva);
            // insertarRemisionesLectura returns true for the list of branch 929 remisiones plus
            // the foreign one.
            Assert.True(repositorio.insertarRemisionesLectura(remisiones, 929));
            // After the status change and the copy, the client's remisiones come back in
            // consecutivo order. 9290103 is Cancelada with flow Entregado, and 9290102 still has
            // no flow.
            var delCliente = repositorio.remisionesSucursalPorCliente(9290900, TipoConexion.Nube).ToList();
            Assert.Equal(new[] { 1, 2, 3 }, delCliente.Select(x => x.consecutivo));
            Assert.Equal(EstatusVentas.Cancelada, delCliente[2].estatus);
            Assert.Equal(FlujoPedido.Entregado, delCliente[2].estatusFlujo);
            Assert.Equal(FlujoPedido.Desconocido, delCliente[1].estatusFlujo);
            // No flow row is written for the branch 930 remision.
            Assert.Equal(0L, Db.scalar("select count(*) from flujo_remision where idRemision=9290199"));
        }

        [Fact]
        public void validarNoInsertaLasRemisionesDeOtraSucursal()
        {
            var deOtra = new RemisionSucursal { idRemision = 9290198, consecutivo = 1, idSucursal = 931, fechaCreacion = dia };
            // The call returns true even though its only entry belongs to another branch, and that
            // remision is not written.
            Assert.True(new RepositorioMovimientoSucursal().insertarRemisionesValidar(new List<RemisionSucursal> { deOtra }, 929));
            Assert.Equal(0L, Db.scalar("select count(*) from remision where idRemision=9290198"));
        }

        [Fact]
        public void losTraspasosDelDiaSeLeenYSuFlujoSeCopiaSoloSiSalenDeLaSucursal()
        {
            // Traspaso 41 leaves branch 929 for 930, and 42 arrives at 929 from 930, both on the
            // fixed day.
            Db.execute("insert into traspaso (idTraspaso,consecutivo,idSucursalOrigen,idSucursalDestino,estatus,total,fechaCreacion) values (9290201,41,929,930,1,80,'2031-09-09 09:00'),(9290202,42,930,929,1,20,'2031-09-09 09:30')");
            var repositorio = new RepositorioMovimientoSucursal();
            var traspasos = repositorio.traspasosSucursal(dia, 0, TipoConexion.Local).Where(x => x.idTraspaso >= 9290201 && x.idTraspaso <= 9290202).ToList();
            Assert.Equal(2, traspasos.Count);
            // A non-zero consecutivo narrows the result to that traspaso, while 0 returned both.
            Assert.Equal(42, Assert.Single(repositorio.traspasosSucursal(dia, 42, TipoConexion.Local)).consecutivo);

            traspasos.ForEach(x => x.estatusFlujo = FlujoPedido.Ruta);
            Assert.True(repositorio.insertarTraspasoLectura(traspasos, 929));
            var leidos = repositorio.traspasosSucursal(dia, 0, TipoConexion.Nube).Where(x => x.idTraspaso >= 9290201 && x.idTraspaso <= 9290202);
            // Both were set to Ruta in memory, but only the traspaso leaving branch 929 reads it
            // back; the incoming one reads Desconocido.
            Assert.Equal(new[] { FlujoPedido.Ruta, FlujoPedido.Desconocido }, leidos.Select(x => x.estatusFlujo).ToArray());
        }

        [Fact]
        public void elInventarioMuestraElPrecioDeLaSucursalSiSePideYActualizaExistencias()
        {
            // la sucursal de la conexión (App.config) es la 1
            Db.execute("insert into producto (idProducto,codigoInterno,descripcion,precioVenta,existencia) values (9290301,'I9-301','TABLAROCA',200,35),(9290302,'I9-302','PERFIL',40,8);" +
                "insert into producto_sucursal (idProducto,idSucursal,existencia,precioVenta) values (9290301,1,5,210),(9290302,1,2,0)");
            var repositorio = new RepositorioMovimientoSucursal();
            // With true, the branch price 210 from producto_sucursal replaces the general 200. A
            // branch price of 0 falls back to the general 40.
            Assert.Equal(210, repositorio.inventarioSucursal(true).Single(x => x.idProducto == 9290301).precio);
            Assert.Equal(40, repositorio.inventarioSucursal(true).Single(x => x.idProducto == 9290302).precio); // sin precio propio
            // With false the general price is used, but existencia still comes from
            // producto_sucursal: 5, not 35.
            var general = repositorio.inventarioSucursal(false).Single(x => x.idProducto == 9290301);
            Assert.Equal(200, general.precio);
            Assert.Equal(5, general.existencia);

            // actualizarExistencia for branch 1 reports at least the two seeded products. The
            // branch existence then reads 35, the general producto value.
            Assert.True(repositorio.actualizarExistencia(1) >= 2);
            Assert.Equal(35, repositorio.inventarioSucursal(false).Single(x => x.idProducto == 9290301).existencia);
            // preciosSucursal returns a DataTable. Of the two products, only the one with a
            // non-zero branch price appears, with precioSucursal 210.
            var precios = repositorio.preciosSucursal().Select("idProducto in (9290301,9290302)");
            Assert.Equal(210.0, Assert.Single(precios)["precioSucursal"]);
        }

        [Fact]
        public void losEnviosPendientesSeComparanConLaCentral()
        {
            Db.execute("insert into envio (idEnvio,idRemision,consecutivo,idSucursalOrigen,numeroViaje,estatus) values (9290401,9290101,1,929,1,2),(9290402,9290102,2,929,1,4),(9290403,9290102,2,929,2,5)");
            var repositorio = new RepositorioMovimientoSucursal();
            // enviosSucursal for branch 929 returns 9290401 and 9290402 and leaves out 9290403.
            var envios = repositorio.enviosSucursal(929, TipoConexion.Local);
            Assert.Equal(new long[] { 9290401, 9290402 }, envios.Select(x => x.idEnvio)); // el entregado ya no
            envios[1].estatus = FlujoPedido.Entregado;
            envios.Add(new ValidarEnvioSucursal { idEnvio = 9290499, estatus = FlujoPedido.Impreso });

            // validarEnvios keeps the entries whose status differs from the central copy or that
            // are missing there. 9290402 is Entregado in memory but Ruta centrally, 9290499 does
            // not exist, and 9290401 matches and is dropped. An empty list gives an empty result.
            var diferentes = repositorio.validarEnvios(envios, 929);
            Assert.Equal(new long[] { 9290402, 9290499 }, diferentes.Select(x => x.idEnvio));
            Assert.Equal(FlujoPedido.Ruta, diferentes[0].estatusCentral);
            Assert.False(diferentes[1].existe);
            Assert.Empty(repositorio.validarEnvios(new List<ValidarEnvioSucursal>(), 929));
        }

        [Fact]
        public void validarOTSoloTraeLasOrdenesAbiertasDeLaSucursal()
        {
            // Branch 929's orders with estatus 0 and 2 are returned, the one with 3 is not, and
            // branch 930's order is excluded.
            Db.execute("insert into orden_taller (idOrdenTaller,idCamion,consecutivo,estatus,idSucursal) values (9290501,1,1,0,929),(9290502,1,2,2,929),(9290503,1,3,3,929),(9290504,1,4,0,930)");
            var ordenes = new RepositorioMovimientoSucursal().validarOT(929);
            // The ids are compared as boxed long values, the form in which the DataRow returns
            // them.
            Assert.Equal(new object[] { 9290501L, 9290502L }, ordenes.Rows.Cast<System.Data.DataRow>().Select(x => x["idOrdenTaller"]));
        }
    }
}
