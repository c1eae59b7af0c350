using Common.Entities;
using Common.ValueObjects;
using System;
using System.Collections.Generic;
using System.Data;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clase que contiene los métodos de lso flujos del taller
    /// </summary>
    public interface IRepositorioOrdenTaller : IRepositorioGenerico<OrdenTaller>
    {
        /// <summary>
        /// Metodo que busca las ordenes del taller en un periodo
        /// </summary>
        /// <param name="idOrdenTaller">Orden que no se filtrara</param>
        /// <param name="fechaInicio">Fecha inicial del periodo</param>
        /// <param name="fechaFin">Fecha final del periodo</param>
        /// <param name="todosNoEntregados">Identifica si se mostraran todas las ordenes que no estan entregadas de cualquier sucursal</param>
        /// <param name="incluirRapidos">Identifica si se buscaran los que son rapido reparacion o no</param>
        /// <param name="tipoOrdenTaller">Identifica si los que buscara son los que son reparaciones automovil u otro tipo</param>
        /// <param name="tipoConexion">Conexion que donde se realizará la busqueda</param>
        List<OrdenTaller> ordenes(long idOrdenTaller, DateTime fechaInicio, DateTime fechaFin, bool todosNoEntregados, bool incluirRapidos, TipoOrdenTaller tipoOrdenTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Va actualizando el flujo del taller
        /// </summary>
        /// <param name="flujoOrdenTaller">Objeto con la información de flujo de taller</param>
        /// <param name="tipoConexion">Tipo de conexion donde guardará</param>
        /// <returns>0.- Ocurrión un error, de lo contrario regreso del identificador del flujo del taller</returns>
        int avanzarFlujo(FlujoOrdenTaller flujoOrdenTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Obtiene el flujo inicial de una orden de taller 
        /// </summary>
        /// <param name="idOrdenTaller">Identificador de la orden del flujo</param>
        /// <param name="tipoConexion">Conexión donde será buscada la información</param>
        /// <returns>Regresa el objeto con la información de flujo.</returns>
        FlujoOrdenTaller obtenerFlujoOrdenTaller(long idOrdenTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Guarda el estatus de Taller Revisión (Opción 1)
        /// </summary>
        /// <param name="ordenTallerRevision">Objeto con la información de Ordenes en Taller</param>
        /// <param name="tipoConexion">Determina el tipo de conexion donde guardará</param>
        int guardarTallerRevision(OrdenTallerRevision ordenTallerRevision, TipoConexion tipoConexion);

        /// <summary>
        /// Actualiza el estatus de Taller Revisión (Opción 1)
        /// </summary>
        /// <param name="ordenTallerRevision">Objeto con la información de Ordenes en Taller</param>
        /// <param name="tipoConexion">Determina el tipo de conexion donde guardará</param>
        int actualizarTallerRevision(OrdenTallerRevision ordenTallerRevision, TipoConexion tipoConexion);

        /// <summary>
        /// Busca los datos de Taller Revisión (Opción 1)
        /// </summary>
        /// <param name="idOrdenTaller">Identificador de la orden del taller</param>
        /// <param name="tipoConexion">Determina el tipo de conexion donde guardará</param>
        /// <returns>Objeto con la información de taller revisión</returns>
        OrdenTallerRevision obtenerTallerRevision(long idOrdenTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Guarda el estatus de Taller en Taller (Opción 2)
        /// </summary>
        /// <param name="ordenTallerEnTaller">Objeto con la información de Ordenes en Taller</param>
        /// <param name="tipoConexion">Determina el tipo de conexion donde guardará</param>
        int guardarTallerEnTaller(OrdenTallerEnTaller ordenTallerEnTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Actualiza el estatus de Taller en Taller (Opción 2)
        /// </summary>
        /// <param name="ordenTallerEnTaller">Objeto con la información de Ordenes en Taller</param>
        /// <param name="tipoConexion">Determina el tipo de conexion donde guardará</param>
        int actualizarTallerEnTaller(OrdenTallerEnTaller ordenTallerEnTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Busca los datos de Taller en Taller (Opción 2)
        /// </summary>
        /// <param name="idOrdenTaller">Identificador de la orden del taller</param>
        /// <param name="tipoConexion">Determina el tipo de conexion donde guardará</param>
        /// <returns>Objeto con la información de taller revisión</returns>
        OrdenTallerEnTaller obtenerTallerEnTaller(long idOrdenTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Guarda el estatus de Taller Finalizado(Opción 3)
        /// </summary>
        /// <param name="ordenTallerFinalizado">Objeto con la información de Ordenes en Taller</param>
        /// <param name="tipoConexion">Determina el tipo de conexion donde guardará</param>
        int guardarTallerFinalizado(OrdenTallerFinalizado ordenTallerFinalizado, TipoConexion tipoConexion);

        /// <summary>
        /// Actualiza el estatus de Taller Finalizado (Opción 3)
        /// </summary>
        /// <param name="ordenTallerFinalizado">Objeto con la información de Ordenes en Taller</param>
        /// <param name="tipoConexion">Determina el tipo de conexion donde guardará</param>
        int actualizarTallerFinalizado(OrdenTallerFinalizado ordenTallerFinalizado, TipoConexion tipoConexion);

        /// <summary>
        /// Busca los datos del Taller Finalizado (Opción 3)
        /// </summary>
        /// <param name="idOrdenTaller">Identificador de la orden del taller</param>
        /// <param name="tipoConexion">Determina el tipo de conexion donde guardará</param>
        /// <returns>Objeto con la información de taller revisión</returns>
        OrdenTallerFinalizado obtenerTallerFinalizado(long idOrdenTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Guarda el estatus de Taller Entregado (Opción 4)
        /// </summary>
        /// <param name="ordenTallerEntregado">Objeto con la información de Ordenes en Taller</param>
        /// <param name="tipoConexion">Determina el tipo de conexion donde guardará</param>
        int guardarTallerEntregado(OrdenTallerEntregado ordenTallerEntregado, TipoConexion tipoConexion);

        /// <summary>
        /// Actualiza el estatus de Taller Entregado (Opción 4)
        /// </summary>
        /// <param name="ordenTallerEntregado">Objeto con la información de Ordenes en Taller</param>
        /// <param name="tipoConexion">Determina el tipo de conexion donde guardará</param>
        int actualizarTallerEntregado(OrdenTallerEntregado ordenTallerEntregado, TipoConexion tipoConexion);

        /// <summary>
        /// Busca los datos de Taller Entregado (Opción 4)
        /// </summary>
        /// <param name="idOrdenTaller">Identificador de la orden del taller</param>
        /// <param name="tipoConexion">Determina el tipo de conexion donde guardará</param>
        /// <returns>Objeto con la información de taller entregado</returns>
        OrdenTallerEntregado obtenerTallerEntregado(long idOrdenTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Obtiene una lista de fallas de taller
        /// </summary>
        /// <param name="codigosFalla">Códigos de las fallas a buscar</param>
        /// <returns>Lista de las fallas de taller</returns>
        List<FallaGeneralTaller> fallasTaller(params string[] codigosFalla);

        /// <summary>
        /// Obtiene una lista de las fallas de taller
        /// </summary>
        /// <param name="codigoFalla">Identificador del código de la falla a buscar</param>
        /// <param name="tipoConexion">Conexión a donde se buscará la información</param>
        /// <returns>Objeto con la información de la falla de taller</returns>
        FallaGeneralTaller fallaPorCodigo(string codigoFalla, TipoConexion tipoConexion);

        /// <summary>
        /// Guarda la falla de taller
        /// </summary>
        /// <param name="fallaGeneralTaller">Objeto con la información de la falla de taller a guardar</param>
        /// <param name="tipoConexion">Conexión en donde se guardara la falla</param>
        /// <returns>0, Ocurrió un error, 1 o >1 Registros guardados</returns>
        int guardarFallaTaller(FallaGeneralTaller fallaGeneralTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Elimina la falla de taller
        /// </summary>
        /// <param name="fallaGeneralTaller">Identificador de la falla a eliminar</param>
        /// <param name="tipoConexion">Conexión en donde se quitara la falla</param>
        /// <returns>0, Ocurrió un error, 1 o >1 Registros eliminados</returns>
        int eliminarFallaTaller(FallaGeneralTaller fallaGeneralTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Obtiene una tabla de de ordenes de taller
        /// </summary>
        /// <param name="fechaInicio">Fecha de inicio a buscar</param>
        /// <param name="fechaFin">Fecha fin a buscar</param>
        /// <param name="estatus">Estatus de la orden del taller</param>
        /// <param name="tipoOrdenTaller">Tipo de orden del taller (normal, rapido, reparacion, mantenimiento o todos)</param>
        /// <param name="tipoConexion">Conexión donde será buscada la orden del taller</param>
        /// <returns>Tabla con la información de ordenes de taller</returns>
        DataTable ordenesTaller(DateTime fechaInicio, DateTime fechaFin, EstatusOrdenTaller estatus, TipoOrdenTaller tipoOrdenTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Método que guarda la logistica del taller
        /// </summary>
        /// <param name="reporteLogisticaTaller">Objeto que contiene la información de la logistica del taller</param>
        /// <param name="tipoConexion">Conexion de guardado</param>
        /// <returns>Objeto con la información de la logistica del taller generada</returns>
        ReporteLogisticaTaller guardarReporteLogisticaTaller(ReporteLogisticaTaller reporteLogisticaTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Método que obtiene la logistica del taller
        /// </summary>
        /// <param name="idReporteLogisticaTaller">Identificador del reporte de logistica de taller a buscar</param>
        /// <param name="tipoConexion">Conexion de a buscar</param>
        /// <returns>Objeto con la información del reporte de logistica del taller</returns>
        ReporteLogisticaTaller obtenerReporteLogisticaTaller(int idReporteLogisticaTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Método que asigna la logistica a la orden del taller
        /// </summary>
        /// <param name="idOrdenTaller">Indentificador de la orden del taller</param>
        /// <param name="reporteLogisticaTaller">Objeto de la logistica del taller</param>
        /// <param name="tipoConexion">Conexion donde se buscara</param>
        /// <returns>Regresa 1 si se realizo el cambio; de lo contrario regresa 0</returns>
        int asignarOrdenTaller(long idOrdenTaller, ReporteLogisticaTaller reporteLogisticaTaller, TipoConexion tipoConexion);

        /// <summary>
        /// Método que obtiene las ordenes de la logistica del taller
        /// </summary>
        /// <param name="idOrdenTaller">Identificador de la orden a buscar</param>
        /// <param name="fechaInicio">Fecha de inicio a buscar</param>
        /// <param name="fechaFin">Fecha fin a buscar</param>
        /// <param name="tipoConexion">Conexion donde se buscara</param>
        /// <returns>Regresa la lista con la logistica del taller</returns>
        List<ReporteLogisticaTaller> ordenesLogisticaTaller(long idOrdenTaller, DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion);
    }
}
