/*
 * Declares the data-access contract for reports. Most operations take a ReporteDTO that describes
 * the request and a TipoConexion that picks the connection, and they hand back a ReporteDTO, so
 * callers fill one object and read the result from the same type. Several members break that
 * shape: some return raw DataTable objects, a dictionary of tables, string lists or catalog rows,
 * and some take no connection argument. consultaLibre is the only member with a default parameter
 * value, TipoConexion.Default.
 */
using Common.Catalogs;
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System;
using System.Collections.Generic;
using System.Data;

namespace DataAccess.Contracts
{
    /// <summary>
    /// This contract does not extend IRepositorioGenerico, so it adds no generic entity operations;
    /// every member is a read or report call declared here.
    /// </summary>
    public interface IRepositorioReporte
    {
        ReporteDTO reporteRecalculo(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteReorden(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteVentas(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Takes the Reporte entity rather than a ReporteDTO but still returns a ReporteDTO, so
        /// callers holding an entity need no conversion first.
        /// </summary>
        ReporteDTO reporteGenerico(Reporte reporte, TipoConexion tipoConexion);

        ReporteDTO reporteProductos(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteProductoAyB(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteMaximosMinimos(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteReferenciados(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteValorInventario(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteTicketsCancelados(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteRemisionesCanceladas(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteTicketsRemisionesCancelaciones(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteDevoluciones(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Returns CatalogoPedidosCliente rows directly instead of a ReporteDTO;
        /// reporteRemisionesPorClienteProducto has the same parameters and return type.
        /// </summary>
        IEnumerable<CatalogoPedidosCliente> reporteRemisionesPorCliente(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reportePorProductoRemisiones(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reportePorProductoTraspasos(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reportePorProductoTickets(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reportePorProductoContabilizar(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteMovimientos(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteMovimientosTaller(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteOrdenes(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteFormasPago(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteSeguimientoEnvio(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Has no TipoConexion parameter, so the connection used is left to the implementation, as
        /// it is for reporteCatalogos and the nomina and Berel reports.
        /// </summary>
        ReporteDTO reportePedidosChofer(ReporteDTO reporteDTO);

        ReporteDTO reporteGraficas(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteVentaAtipica(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteTraspasos(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteMaterialDaniado(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reportePedidosTablero(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteImpresionVentaDiaria(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteVales(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reportePromociones(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteIncidenciasCliente(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteIncidenciasGeneral(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteSaldoFavor(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteCreditos(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteRetiros(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reportePedidosTableroPagos(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteCobrosUsuario(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteCatalogos(ReporteDTO reporteDTO);

        ReporteDTO reporteAdquisiciones(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteMontoVales(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteUsoInterno(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        IEnumerable<CatalogoPedidosCliente> reporteRemisionesPorClienteProducto(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteAuditoria(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Takes only two flags and no ReporteDTO or connection, and returns a sequence of
        /// NotificacionDTO instead of a report.
        /// </summary>
        IEnumerable<NotificacionDTO> reporteNotificaciones(bool folioRojoRemision, bool folioRojoTraspaso);

        ReporteDTO reporteFolioRojo(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Takes no arguments at all; the report depends only on the implementation.
        /// </summary>
        ReporteDTO reporteCatalogoContpaq();

        /// <summary>
        /// Runs on TipoConexion.Default when callers omit the second argument, so passing the
        /// connection explicitly is needed for any other target.
        /// </summary>
        ReporteDTO consultaLibre(string consulta, TipoConexion tipoConexion = TipoConexion.Default);

        ReporteDTO buscarSaldoClienteCredito(ReporteDTO reporteDTO);

        ReporteDTO reporteMovimientosNomina(ReporteDTO reporteDTO);

        ReporteDTO reporteDiasExtra(ReporteDTO reporteDTO);

        ReporteDTO reporteEmpleados(ReporteDTO reporteDTO);

        ReporteDTO reportePorProductoAmbas(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteAndamiosTablero(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteProductosActualizarPrecios(ReporteDTO reporteDTO, TipoConexion tipoConexion);
        ReporteDTO reporteColoniaActualizarPrecios(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteReferenciadosMal(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteDespagos(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO inventarioNegativo(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Filters by a single base date instead of a ReporteDTO and returns a typed list rather
        /// than a report object.
        /// </summary>
        List<CatalogoPedidosQuemados> reportePedidosQuemados(DateTime fechaBase, TipoConexion tipoConexion);

        ReporteDTO reporteProductoFrente(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteFrentes(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO reporteDesempenio(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        IEnumerable<NotificacionDTO> reporteNotificacionesFoliosRojos(string usuarioCreacion);

        /// <summary>
        /// Returns a plain list of strings rather than a report; obtenerUsuariosLogistica has the
        /// same shape.
        /// </summary>
        List<string> obtenerUsuariosDesempenio(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO graficaLogistica(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        List<string> obtenerUsuariosLogistica(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        ReporteDTO graficaCanales(ReporteDTO reporteDTO, TipoConexion tipoConexion);

        /// <summary>
        /// Returns several result tables at once, each stored under a string key, and takes no
        /// connection argument.
        /// </summary>
        Dictionary<String, DataTable> graficaPedidosLocalesFrentes(ReporteDTO reporteDTO);

        /// <summary>
        /// Returns a bare DataTable, so callers read columns directly instead of going through
        /// ReporteDTO.
        /// </summary>
        DataTable informacionPendientesEntregados(ReporteDTO reporteDTO);

        DataTable reporteHistorialInventario(ReporteDTO reporteDTO);

        /// <summary>
        /// The four Berel members share the ReporteDTO-in, ReporteDTO-out shape and take no
        /// connection argument.
        /// </summary>
        ReporteDTO reporteBerel(ReporteDTO reporteDTO);

        ReporteDTO reporteBerelVentas(ReporteDTO reporteDTO);

        ReporteDTO reporteBerelVentasEnviar(ReporteDTO reporteDTO);

        ReporteDTO reporteBerelVentasEnviarExcel(ReporteDTO reporteDTO);

        /// <summary>
        /// Takes the date as a string plus a bool flag and returns an int rather than a report.
        /// </summary>
        int registroReporteBerel(String fecha, bool insertar);

        ReporteDTO reporteEntregasChofer(ReporteDTO reporteDTO);

        ReporteDTO reporteElementos(ReporteDTO reporteDTO);

        ReporteDTO reporteMetas(ReporteDTO reporteDTO);
        /// <summary>
        /// Filters by a user string and a TipoRelacion and returns generic catalog entries instead
        /// of a ReporteDTO.
        /// </summary>
        List<CatalogoGenerico> reporteAreasMetas(string usuario, TipoRelacion tipoRelacion);

        ReporteDTO reporteGraficaEncuesta(ReporteDTO reporteDTO);
    }
}
