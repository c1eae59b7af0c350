using Common.Entities;
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clase que contiene las operaciones del repositorio de las notificaciones
    /// </summary>
    public interface IRepositorioNotificacion : IRepositorioGenerico<Notificacion>
    {
        /// <summary>
        /// Determina la lista de notificaciones que se generaran
        /// </summary>
        /// <param name="fechaActual">Determina la fecha a buscar las notificaciones</param>
        /// <param name="tipos">Lista de tipos de notificaciones</param>
        IEnumerable<Notificacion> notificaciones(DateTime fechaActual, List<TipoNotificacion> tipos);

        /// <summary>
        /// Guarda la solicitud de cancelación
        /// </summary>
        /// <param name="solicitudCancelacion">Objeto con la información de la solicitud de cancelación a guardar</param>
        /// <param name="tipoConexion">Determina si guardará en sucursal o en almacén central</param>
        /// <returns>0.- Ocurrió un error, de lo contrario regresa el identificado de la solicitud de cancelación generada</returns>
        int guardarSolicitudCancelacion(SolicitudCancelacion solicitudCancelacion, TipoConexion tipoConexion);

        /// <summary>
        /// Actualiza la solicitud de cancelación
        /// </summary>
        /// <param name="solicitudCancelacion">Objeto con la información de la solicitud de cancelación a actualizar</param>
        /// <param name="tipoConexion">Determina si guardará en sucursal o en almacén central</param>
        /// <returns>0.- Ocurrió un error, de lo contrario regresa el identificado de la solicitud de cancelación</returns>
        int actualizarSolicitudCancelacion(SolicitudCancelacion solicitudCancelacion, TipoConexion tipoConexion);

        /// <summary>
        /// Obtiene la lista de solicitudes de cancelación
        /// </summary>
        /// <param name="tipoConexion">Determina si guardará en sucursal o en almacén central</param>
        /// <returns>Lista de solicitudes de cancelación</returns>
        List<SolicitudCancelacion> listaSolicitudesCancelacion(TipoConexion tipoConexion);

        /// <summary>
        /// Obtiene la solicitud de cancelación por su identificador
        /// </summary>
        /// <param name="elemento">Identifica si ella solicitud de cancelación es por remisión o ventas</param>
        /// <param name="idElemento">Identificador del elemento (puede ser remisión o venta)</param>
        /// <param name="tipoConexion">Determina si buscará en sucursal o en almacén central</param>
        /// <returns>Regresa el objeto de la solicitud de cancelación</returns>
        SolicitudCancelacion obtenerSolicitudCancelacion(Elemento elemento, long idElemento, TipoConexion tipoConexion);
    }
}
