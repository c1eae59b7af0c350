/*
 * An invoice record: series and folio, total, CFDI status, payment form, tax regime and CFDI use.
 * It also holds the id, date, consecutive and type of the sale element it belongs to, plus audit
 * fields.
 */
using Common.ValueObjects;
using System;

namespace Common.Contpaqi
{
    public class PortalFacturas
    {
        /// <summary>
        /// This is a string here, but ProductoContpaqi.idFacturaPortal is a long, so matching the
        /// two needs a conversion.
        /// </summary>
        public string idFacturaPortal { get; set; }
        public string codigoFacturacion { get; set; }
        /// <summary>
        /// Like idSucursal, this id is text here, while DatosFiscales and the catalog rows use long
        /// ids.
        /// </summary>
        public string idDatosFiscales { get; set; }
        public string idSucursal { get; set; }
        public string serie { get; set; }
        public int folio { get; set; }
        public double total { get; set; }
        public string comentarios { get; set; }
        /// <summary>
        /// This is the CFDI status of the invoice itself. estatusElemento holds the status of the
        /// related sale element.
        /// </summary>
        public EstatusCfdi estatus { get; set; }
        public EstatusVentas estatusElemento { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public long idDocumento { get; set; }
        public string formaPago { get; set; }
        public string regimenFiscal { get; set; }
        public string usoCfdi { get; set; }
        /// <summary>
        /// These fields, together with tipoElemento and idElemento, describe the source element.
        /// </summary>
        public DateTime fechaElemento { get; set; }
        public int consecutivoElemento { get; set; }
        public TipoElemento tipoElemento { get; set; }
        public long idElemento { get; set; }
        public string contacto { get; set; }
    }
}
