/*
 * xUnit tests that store notifications and cancellation requests through RepositorioNotificacion
 * and read them back from the database. The first two tests add a notice on the Matriz connection,
 * then check how notificaciones filters by date and type and what entityUpdate changes. The third
 * follows a cancellation request on the Local connection from pending to attended.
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
    public class RepositorioNotificacionTests
    {
        [Fact]
        public void notificacionesVigentesDeLosTiposPedidos()
        {
            var repositorio = new RepositorioNotificacion();
            var hoy = DateTime.Today;
            var aviso = new Notificacion { tipo = TipoNotificacion.Aviso, mensaje = "AVISO I3", sucursalOrigen = new Sucursal { idSucursal = 3001 }, sucursalDestino = new Sucursal { idSucursal = 3002 }, usuarioCreacion = "I3", fechaCreacion = hoy, fechaModificacion = hoy, usuarioModificacion = "I3", inicioVigencia = hoy.AddDays(-1), finVigencia = hoy.AddDays(1) };
            long id = repositorio.entityAdd(aviso, TipoConexion.Matriz);
            Assert.StartsWith("33", id.ToString());

            // Single throws unless exactly one current Aviso notice has this id, so a notice valid
            // from yesterday to tomorrow must appear once for today.
            var vigentes = repositorio.notificaciones(hoy, new List<TipoNotificacion> { TipoNotificacion.Aviso }).Single(x => x.idNotificacion == id);
            Assert.Equal("AVISO I3", vigentes.mensaje);
            Assert.Equal(3002, vigentes.sucursalDestino.idSucursal);
            Assert.Equal("AVISO I3", repositorio.entityList().Single(x => x.idNotificacion == id).mensaje);
            // The notice is absent when filtering by another type, and two days ahead it is past
            // its finVigencia, which is tomorrow.
            Assert.DoesNotContain(repositorio.notificaciones(hoy, new List<TipoNotificacion> { TipoNotificacion.Cancelacion }), x => x.idNotificacion == id);
            Assert.DoesNotContain(repositorio.notificaciones(hoy.AddDays(2), new List<TipoNotificacion> { TipoNotificacion.Aviso }), x => x.idNotificacion == id);
        }

        [Fact]
        public void atenderUnaNotificacion()
        {
            Db.esperarNuevoId();
            var repositorio = new RepositorioNotificacion();
            var hoy = DateTime.Today;
            // Validity starts and ends today, yet the later query for today finds the notice, so a
            // one-day window counts as current.
            var aviso = new Notificacion { tipo = TipoNotificacion.Aviso, mensaje = "AVISO I16", sucursalOrigen = new Sucursal { idSucursal = 3001 }, sucursalDestino = new Sucursal { idSucursal = 3002 }, usuarioCreacion = "I16", fechaCreacion = hoy, fechaModificacion = hoy, usuarioModificacion = "I16", inicioVigencia = hoy, finVigencia = hoy };
            long id = repositorio.entityAdd(aviso, TipoConexion.Matriz);
            aviso.estatus = EstatusNotificacion.Atendida;
            aviso.comentarioEstatus = "REVISADO";
            Assert.Equal(1, repositorio.entityUpdate(aviso, TipoConexion.Matriz));
            // An attended notice is still returned by notificaciones, so this status does not
            // filter it out.
            Assert.Equal(EstatusNotificacion.Atendida, repositorio.notificaciones(hoy, new List<TipoNotificacion> { TipoNotificacion.Aviso }).Single(x => x.idNotificacion == id).estatus);
            // comentarioEstatus is read straight from the table because the entity returned above
            // is only checked for its status.
            Assert.Equal("REVISADO", Db.scalar("select comentarioEstatus from notificacion where idNotificacion=" + id));
        }

        [Fact]
        public void solicitudDeCancelacionPendienteHastaAtenderse()
        {
            var repositorio = new RepositorioNotificacion();
            var solicitud = new SolicitudCancelacion { personaAvisada = "GERENTE", elemento = Elemento.Ticket, idElemento = 3001, consecutivo = 7, sucursal = new Sucursal { idSucursal = 3001 }, fechaCreacion = DateTime.Now, usuarioCreacion = "I3", motivo = "ERROR", estatus = EstatusSolicitudCancelacion.Pendiente, usuarioModificacion = "I3", fechaModificacion = DateTime.Now };
            Assert.Equal(1, repositorio.guardarSolicitudCancelacion(solicitud, TipoConexion.Local));
            var guardada = repositorio.obtenerSolicitudCancelacion(Elemento.Ticket, 3001, TipoConexion.Local);
            Assert.Equal("GERENTE", guardada.personaAvisada);
            // The same id under Remision gives null, so the lookup depends on both the element and
            // the id.
            Assert.Null(repositorio.obtenerSolicitudCancelacion(Elemento.Remision, 3001, TipoConexion.Local));
            Assert.Contains(repositorio.listaSolicitudesCancelacion(TipoConexion.Local), x => x.idSolicitudCancelacion == guardada.idSolicitudCancelacion);

            guardada.estatus = EstatusSolicitudCancelacion.Atendida;
            guardada.motivo = "AUTORIZADA";
            Assert.Equal(1, repositorio.actualizarSolicitudCancelacion(guardada, TipoConexion.Local));
            // Once the request is Atendida the lookup no longer finds it, although it found the
            // same request while it was Pendiente.
            Assert.Null(repositorio.obtenerSolicitudCancelacion(Elemento.Ticket, 3001, TipoConexion.Local));
        }
    }
}
