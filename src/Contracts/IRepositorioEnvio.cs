/*
 * Declares Envio data access: lookups by id, consecutivo or remision, lists of sent and received
 * envios per sucursal over a date range, and the status changes of an envio. Each status change is
 * its own cambiarEstatus method taking the whole Envio, while regresarFlujoRemisiones receives a
 * target FlujoPedido for an idEnvio. Envio payments are handled through buscarEnviosCobro,
 * cambiarEstatusPago and cambiarEstatusPorEliminarEnvioCobro.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;
using Common.Objetos;
using System;
using System.Data;

namespace DataAccess.Contracts
{
    public interface IRepositorioEnvio : IRepositorioGenerico<Envio>
    {
        List<InformacionEnvioDTO> buscarEnvioExistente(EnvioDTO envioDTO, TipoConexion tipoConexion);
        /// <summary>
        /// Parameter order differs from pedidosRecibidos: here TipoConexion comes before
        /// buscarCancelados and consecutivo, so positional calls must follow this order.
        /// </summary>
        IEnumerable<CatalogoEnvio> pedidosEnviados(long idSucursalOrigen, DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion, bool buscarCancelados, int consecutivo);
        IEnumerable<CatalogoEnvio> pedidosRecibidos(long idSucursalDestino, DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion, int consecutivo);
        /// <summary>
        /// The bool vieneDeVentana is passed along with idEnvio.
        /// </summary>
        Envio obtenerInformacionEnvio(long idEnvio, bool vieneDeVentana, TipoConexion tipoConexion);
        Remision buscarRemisionEnvio(RemisionDTO remisionDTO, TipoConexion tipoConexion);
        int actualizarNumeroImpresionEnvioRemision(long idEnvio, long idRemision, TipoConexion tipoConexion);
        FlujoPedido obtenerEstatusEnvio(long idEnvio, TipoConexion tipoConexion);
        void cambiarEstatusCargado(Envio envio, TipoConexion tipoConexion);
        void cambiarEstatusEnRuta(Envio envio, TipoConexion tipoConexion);
        void cambiarEstatusEntregado(Envio envio, TipoConexion tipoConexion);
        int cancelarEnvio(Envio envio, TipoConexion tipoConexion);
        int cambiarEstatusImpreso(long idEnvio, TipoConexion tipoConexion);
        Envio obtenerEnvioPorConsecutivo(EnvioDTO envioDTO, TipoConexion tipoConexion);
        void cambiarEstatusProceso(Envio envio, TipoConexion tipoConexion);
        void cambiarEstatusBloqueo(Envio envio, TipoConexion tipoConexion);
        /// <summary>
        /// Removal is keyed by idRemision and a TipoEnvio, not by idEnvio.
        /// </summary>
        int eliminarEnvioExistente(long idRemision, TipoEnvio tipoEnvio, TipoConexion tipoConexion);
        DataTable buscarEnviosCobro(long idSucusal, DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion);
        bool cambiarEstatusPago(Envio envio, TipoConexion tipoConexion);
        /// <summary>
        /// Besides the Envio, it receives an idSucursal and the count cuantosEnviosExistentes, and
        /// returns a bool.
        /// </summary>
        bool cambiarEstatusPorEliminarEnvioCobro(Envio envio, long idSucursal, int cuantosEnviosExistentes, TipoConexion tipoConexion);
        void cambiarEstatusCliente(Envio envio, TipoConexion tipoConexion);
        int regresarFlujoRemisiones(long idEnvio, FlujoPedido estatus, TipoConexion tipoConexion);
        /// <summary>
        /// Receives numeroViajes and esFaltante with the envio and remision ids; numeroViajesActual
        /// reads the current count for an idRemision.
        /// </summary>
        int replicarEnvioViaje(long idEnvio, long idRemision, int numeroViajes, bool esFaltante, TipoConexion tipoConexion);
        int numeroViajesActual(long idRemision, TipoConexion tipoConexion);
        /// <summary>
        /// Two separate bool flags, insertarEnvio and insertarProductos, accompany the Envio, and a
        /// long is returned.
        /// </summary>
        long insertarEnvioValidacion(Envio envio, bool insertarEnvio, bool insertarProductos, TipoConexion tipoConexion);
    }
}
