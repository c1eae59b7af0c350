/*
 * Carries the parameters of a report request as a flat set of settable properties: a date range,
 * ids of clients, products, branches, credits and other entities, status filters and many boolean
 * switches. It can also carry a DataTable, an audit list, a user list and chart information.
 * Nothing here checks or combines the values, so each property keeps its type default until a
 * caller sets it: an unset id reads as 0, a flag as false, a date as DateTime.MinValue and an
 * object or list as null.
 */
using Common.Entities;
using Common.ValueObjects;
using System;
using System.Collections.Generic;
using System.Data;

namespace Common.Objetos
{
    public class ReporteDTO
    {
        /// <summary>
        /// No check keeps fechaInicio before fechaFin; both are plain values the caller fills.
        /// </summary>
        public DateTime fechaInicio { get; set; }
        public DateTime fechaFin { get; set; }
        public string numeroFacturaPagoLiquidacion { get; set; }
        public EstatusPromocion estatusPromocion { get; set; }
        public int idLinea { get; set; }
        public int consecutivo { get; set; }
        public long idDatosFiscales { get; set; }
        public bool buscarFolio { get; set; }
        public bool desdeInicio { get; set; }
        public bool excluirTimbradas { get; set; }
        public bool excluirIntentos { get; set; }
        public bool programacionCliente { get; set; }
        public Sucursal sucursal { get; set; }
        /// <summary>
        /// Only a DataTable reference; this class never fills it, so it is null until assigned.
        /// </summary>
        public DataTable reporte { get; set; }
        public long idUbicacion { get; set; }
        public long idCalendarioClasificacion { get; set; }
        public bool detallado { get; set; }
        public long idCliente { get; set; }
        public long idSegmentoCliente { get; set; }
        public long idDomicilio { get; set; }
        public long idProducto { get; set; }
        public bool contabilizarReferenciados { get; set; }
        public bool verProductos { get; set; }
        /// <summary>
        /// operacion and tipo are bare integers with no enum, so their meaning rests entirely on
        /// the code that reads them.
        /// </summary>
        public int operacion { get; set; }
        public int tipo { get; set; }
        public long idCatalogoMovimiento { get; set; }
        public Elemento elementoAtipico { get; set; }
        public bool soloTraspasos { get; set; }
        public long idElemento { get; set; }
        public int folio { get; set; }
        public bool soloGeneradas { get; set; }
        public EstatusIncidenciaCliente estatusIncidenciaCliente { get; set; }
        public CatalogoReporte catalogoReporte { get; set; }
        /// <summary>
        /// Both lists start null, not empty, so readers must assign them before adding items.
        /// </summary>
        public List<string> usuariosPermisos { get; set; }
        public List<Auditoria> listadoAuditoria { get; set; }
        public long idCredito { get; set; }
        public string codigoConcepto { get; set; }
        public long idEntidad { get; set; }
        public bool verPercepciones { get; set; }
        public bool filtroFechaCreacion { get; set; }
        public InformacionGrafica informacionGrafica { get; set; }
        public bool frentesRecibidos { get; set; }
        public bool graficaLocal { get; set; }
        public long idSucursalOrigen { get; set; }
        public bool esCancelados { get; set; }
        public bool esEntregados { get; set; }
        public bool esTodos { get; set; }
        public bool esTraspaso { get; set; }
        public bool esFrentes { get; set; }
        public bool esExpress { get; set; }
    }
}
