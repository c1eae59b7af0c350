/*
 * Declares the data access for CFDI vouchers (Comprobante40) and what surrounds them: fiscal
 * folios and UUIDs, cancellations, issuers, Contpaqi configuration and documents, scheduled
 * invoicing (ProgramacionFactura), invoice codes, invoice sections, free invoices and invoice
 * control records. Nearly every member takes a TipoConexion naming the database to use; the only
 * exceptions are the shorter obtenerConfiguracionContpaqi overload and
 * validacionErrorEstadoInvalido. Results mix entities, DTOs, int counts, bool flags and, for
 * consultaElementosFactura, a raw DataTable.
 */
using Common.Catalogs;
using Common.Contpaqi;
using Common.Entities;
using Common.Facturacion40;
using Common.FacturacionCommon;
using Common.Objetos;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Data;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Interface de acceso a datos de la entidad CFDIComprobante
    /// </summary>
    public interface IRepositorioCFDIComprobante : IRepositorioGenerico<Comprobante40>
    {
        /// <summary>
        /// Takes the series and issuer id and returns the folio as an int.
        /// </summary>
        int obtenerFolioFiscal(string serie, int idEmisor, TipoConexion tipoConexion);
        int actualizarUuidComprobante(long idComprobante, string UUID, TipoConexion tipoConexion);
        /// <summary>
        /// comprobanteElemento and comprobanteElementoReporte share the same parameters, and each
        /// returns a list of strings for one element of the given TipoElemento.
        /// </summary>
        List<string> comprobanteElemento(long idElemento, TipoElemento tipoElemento, TipoConexion tipoConexion);
        Comprobante40 obtenerComprobante(long idRemision, EstatusCfdi estatus, TipoConexion tipoConexion);
        int guardarMensaje(CfdiMensajes cfdiMensajes, TipoConexion tipoConexion);
        IEnumerable<CatalogoComprobantes> obtenerComprobantes(ReporteDTO reporteDTO, TipoConexion tipoConexion);
        Comprobante40 obtenerComprobantePorId(long idComprobante, TipoConexion tipoConexion);
        int guardarCancelacion(CfdiComprobanteCancelacion cfdiComprobanteCancelacion, TipoConexion tipoConexion);
        int cancelarComprobante(Comprobante40 comprobante, TipoConexion tipoConexion);
        CfdiComprobanteCancelacion obtenerComprobanteCancelacion(long idComprobante, TipoConexion tipoConexion);
        int guardarCfdiEmisor(CfdiEmisor cfdiEmisor, TipoConexion tipoConexion);
        int actualizarCfdiEmisor(CfdiEmisor cfdiEmisor, TipoConexion tipoConexion);

        /// <summary>
        /// This is one of two overloads. This one also narrows by machine name and takes a
        /// connection; the one below uses only system and branch.
        /// </summary>
        ConfiguracionContpaqi obtenerConfiguracionContpaqi(string sistema, string maquina, long idSucursal,
            TipoConexion tipoConexion);

        ConfiguracionContpaqi obtenerConfiguracionContpaqi(string sistema,long idSucursal);
        Documento registrarDocumentoContpaqi(Documento documento, TipoConexion tipoConexion);
        Documento actualizarDocumentoContpaqi(Documento documento, TipoConexion tipoConexion);
        Documento actualizarTimbradoDocumentoContpaqi(Documento documento, TipoConexion tipoConexion);
        Documento obtenerDocumentoContpaqi(Documento documento, TipoConexion tipoConexion);
        int guardarConfiguracionContpaq(ConfiguracionContpaqi configuracion, TipoConexion tipoConexion);
        Documento actualizarGeneracionDocumentosContpaqi(Documento documento, TipoConexion tipoConexion);
        IEnumerable<CatalogoComprobantes> obtenerComprobantesContpaq(ReporteDTO reporteDTO, TipoConexion tipoConexion);
        ReporteDTO obtenerComprobantesContpaqReporte(ReporteDTO reporteDTO, TipoConexion tipoConexion);
        ProgramacionFactura registrarProgramacionFactura(ProgramacionFactura programacionFactura, TipoConexion tipoConexion);
        ProgramacionFactura validarElementoProgramacionFactura(TipoElemento tipoElemento,long idElemento, TipoConexion tipoConexion);
        Documento validarDocumentoContpaqi(Documento documento, TipoConexion tipoConexion);
        IEnumerable<ProgramacionFactura> listadoProgramacion(ReporteDTO reporteDTO,TipoConexion tipoConexion);
        CodigoFactura guardarCodigoFactura(CodigoFactura codigoFactura, TipoConexion tipoConexion);
        /// <summary>
        /// buscarCodigoFactura is overloaded. This one finds a code by element type, element id and
        /// branch, and the other finds it by the code text itself.
        /// </summary>
        CodigoFactura buscarCodigoFactura(TipoElemento elemento, long idElemento, long idSucursal, TipoConexion tipoConexion);
        int actualizarProgramacionFactura(ProgramacionFactura programacionFactura, TipoConexion tipoConexion);
        CodigoFactura buscarCodigoFactura(string codigoFacturacion, TipoConexion tipoConexion);
        Documento actualizarDatosGenericosContpaqi(Documento documento, TipoConexion tipoConexion);
        /// <summary>
        /// Returns nothing, whereas actualizarDocumentoContpaqi and the other Documento updates
        /// hand back a Documento.
        /// </summary>
        void actualizarMensajeDocumentoContpaqi(Documento documento,
            TipoConexion tipoConexion);
        ElementoFacturaDTO validarElementoExistenteTimbrado(long idElemento,TipoElemento tipoElemento,
            TipoConexion tipoConexion);
        ProgramacionFactura buscarProgramacionCodigoFactura(string codigoFacturacion, TipoConexion tipoConexion);
        int actualizarProgramacionFacturaIdElementoCliente(ProgramacionFactura programacionFactura,
            TipoConexion tipoConexion);
        SeccionFactura guardarSeccionFactura(SeccionFactura seccionFactura, TipoConexion tipoConexion);
        /// <summary>
        /// Takes the whole list of sections with a permiteModificar flag and returns a list of
        /// sections, rather than working on one section as guardarSeccionFactura does.
        /// </summary>
        List<SeccionFactura> procesarSecciones(List<SeccionFactura> secciones, bool permiteModificar,
            TipoConexion tipoConexion);
        bool actualizarDatosSeccionFactura(SeccionFactura seccionFactura, TipoConexion tipoConexion);
        bool desligarFacturaElemento(long idElemento, TipoElemento tipoElemento, TipoConexion tipoConexion);
        long obtenerIdFacturaLibre(bool esConsolidado, TipoConexion tipoConexion);
        List<ProductoSeccionFactura> obtenerProductosOriginalesFacturaLibre(long idElemento,
            TipoConexion tipoConexion);
        List<string> comprobanteElementoReporte(long idElemento, TipoElemento tipoElemento, TipoConexion tipoConexion);
        FacturaElementoDTO validarExistenciaFactura(FacturaElementoDTO facturaElementoDTO,
            TipoConexion tipoConexion);

        /// <summary>
        /// Returns an untyped DataTable for a consolidated element id, so columns are read by name.
        /// </summary>
        DataTable consultaElementosFactura(long idElementoConsolidado,
            TipoConexion tipoConexion);

        /// <summary>
        /// Takes no connection, only the cambiar flag, series and folio, and returns a string.
        /// </summary>
        string validacionErrorEstadoInvalido(bool cambiar, string serie, string folio);
        bool validarFormaPago(List<string> validacionElementos, string formaPago, TipoConexion tipoConexion);
        ControlFactura guardarDocumentoFactura(ControlFactura controlFactura, TipoConexion tipoConexion);
        /// <summary>
        /// Looks up by element id and the esLibre flag alone, without a TipoElemento.
        /// </summary>
        ControlFactura obtenerControlFactura(long idElemento, bool esLibre, TipoConexion tipoConexion);
        int actualizarIdDocumento(Documento documento, TipoConexion tipoConexion);
        ControlFacturaDTO obtenerDocumentoPrincipal(long idDocumentoContpaqi, long idElemento, TipoElemento tipoElemento, TipoConexion tipoConexion);
        SeccionFactura actualizarResultado(SeccionFactura seccionFactura, TipoConexion tipoConexion);
    }
}
