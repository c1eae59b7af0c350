/*
 * Integration tests for RepositorioAccesoQr against the shared test database. Each test inserts
 * its own rows with Db.execute under ids 33041 and 33042, then drives the repository and checks
 * what it reads back. The first test follows a remision QR code from guardar through validacion,
 * the notification list and guardarCodigo. The second covers transfer and workshop-report codes
 * and omitirCodigo. Which notifications come back depends on the user, the branch and the list of
 * area names passed in.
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
    public class RepositorioAccesoQrTests
    {
        [Fact]
        public void codigoDeRemisionPendienteHastaValidarse()
        {
            Db.execute("insert into persona (idPersona,nombre,apellidoPaterno) values (33041,'ROSA','QR'); insert into cliente (idCliente,idPersona) values (33041,33041); insert into remision (idRemision,idCliente) values (33041,33041)");
            var repositorio = new RepositorioAccesoQr();
            repositorio.guardar(new AccesoQr { idRemision = 33041, consecutivo = 5, numeroViaje = 1, idSucursal = 33041, usuarioCreacion = "CHOFER_I3", usuarioModificacion = "CHOFER_I3", estatus = EstatusQr.PENDIENTE });
            // The probe carries only idRemision and numeroViaje, and the assertions show these two
            // are enough to find the row saved above; trip 2 finds nothing.
            var qr = new AccesoQr { idRemision = 33041, numeroViaje = 1 };
            Assert.Equal(5, repositorio.validacion(qr).consecutivo);
            Assert.Equal("CHOFER_I3", repositorio.validacion(qr).usuarioModificacion);
            Assert.Null(repositorio.validacion(new AccesoQr { idRemision = 33041, numeroViaje = 2 }));

            // For the user who created the code, with no areas given, the list holds exactly one
            // REMISION notice. Its cliente joins the persona's nombre and apellidoPaterno, "ROSA"
            // and "QR".
            var propia = repositorio.listadoNotificaciones("CHOFER_I3", 33041, new List<string>()).Single();
            Assert.Equal("REMISION", propia.tipo);
            Assert.Equal("ROSA QR", propia.cliente);
            Assert.Equal(Prioridad.PRIORIDAD_3, propia.prioridad);
            // Another user with no areas gets null rather than an empty list; passing the
            // LOGISTICA area makes the same notice visible to that user.
            Assert.Null(repositorio.listadoNotificaciones("OTRO", 33041, new List<string>()));
            Assert.Single(repositorio.listadoNotificaciones("OTRO", 33041, new List<string> { "LOGISTICA" }));

            Assert.Equal(1, repositorio.cuantosCodigosPendientes("CHOFER_I3", 33041, "REMISION"));
            // guardarCodigo returns 1 here, and afterwards the pending count drops from 1 to 0 and
            // the status reads VALIDADO.
            Assert.Equal(1, repositorio.guardarCodigo(33041, 1, "CHOFER_I3"));
            Assert.Equal(0, repositorio.cuantosCodigosPendientes("CHOFER_I3", 33041, "REMISION"));
            Assert.Equal(EstatusQr.VALIDADO, repositorio.validacion(qr).estatus);
        }

        [Fact]
        public void transferenciasYReportesDeTallerPorAreaYOmitidos()
        {
            // The acceso_qr row is written directly without an estatus. The workshop report points
            // at the truck, the chofer and branch 33042 so the notice can join them.
            Db.execute("insert into acceso_qr (idAccesoQr,tipo,idRemision,consecutivo,numeroViaje,idSucursal,usuarioCreacion,fechaCreacion,fechaModificacion) values (33042,'TRANSFERENCIA',33042,8,1,33042,'CAJA',now(),now());" +
                "insert into camion (idCamion,codigoInterno) values (33042,'33042'); insert into persona (idPersona,nombre) values (33042,'PEDRO'); insert into empleado (idEmpleado,idPersona) values (33042,33042);" +
                "insert into reporte_logistica_taller (idReporteLogisticaTaller,consecutivo,idSucursal,idCamion,lugar,idChofer,telefono,cargado,fallaGeneral,usuarioCreacion,fechaCreacion,fechaModificacion) values (33042,7,33042,33042,0,33042,'555',1,'FRENOS','CAJA',now(),now())");
            var repositorio = new RepositorioAccesoQr();
            Assert.Null(repositorio.listadoNotificaciones("OTRO", 33042, new List<string>()));
            var avisos = repositorio.listadoNotificaciones("OTRO", 33042, new List<string> { "TRANSFERENCIAS", "TALLER" });
            // Notices come back with the transfer before the report, and the report title pads
            // consecutivo 7 to five digits.
            Assert.Equal(new[] { "Validar Transferencia", "Reporte 00007 - SUC" }, avisos.Select(x => x.titulo));
            var taller = avisos[1];
            // cliente joins the truck's codigoInterno and the report's telefono. usuarioCreacion
            // shows the chofer's name PEDRO, not the 'CAJA' stored in the row.
            Assert.Equal("33042 - 555", taller.cliente);
            Assert.Equal("PEDRO", taller.usuarioCreacion);
            Assert.Equal(Prioridad.PRIORIDAD_4, taller.prioridad);

            // With an empty user the counts go by type: one each for TRANSFERENCIA and TALLER, and
            // none for an unknown type.
            Assert.Equal(1, repositorio.cuantosCodigosPendientes("", 33042, "TRANSFERENCIA"));
            Assert.Equal(1, repositorio.cuantosCodigosPendientes("", 33042, "TALLER"));
            Assert.Equal(0, repositorio.cuantosCodigosPendientes("", 33042, "OTRO"));
            // omitirCodigo takes the same type names and returns 1 for each type; after both calls
            // the combined pending count is 0.
            Assert.Equal(1, repositorio.omitirCodigo(33042, "I3", "TRANSFERENCIA"));
            Assert.Equal(1, repositorio.omitirCodigo(33042, "I3", "TALLER"));
            Assert.Equal(0, repositorio.cuantosCodigosPendientes("", 33042, "TRANSFERENCIA") + repositorio.cuantosCodigosPendientes("", 33042, "TALLER"));
        }
    }
}
