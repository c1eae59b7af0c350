/*
 * Data holder for a Comprobante40 with nested Emisor, Receptor, Conceptos and TimbreFiscalDigital,
 * linked to a Remision by id. Its money fields are decimal, unlike the double amounts on Remision,
 * so filling them from a Remision needs an explicit cast.
 */
using Common.ValueObjects;
using System.Collections.Generic;

namespace Common.Facturacion40
{
    public class Comprobante40
    {
        public string CODIGO_MODELO { get; set; } = "90";
        public long idComprobante { get; set; }
        public long idRemision { get; set; }
        public string Version { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }
        /// <summary>
        /// Fecha is a string, not a DateTime, so its format is whatever the caller writes into it.
        /// </summary>
        public string Fecha { get; set; }
        public string FormaPago { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Descuento { get; set; }
        public string Moneda { get; set; }
        /// <summary>
        /// Defaults to 0 when left unset.
        /// </summary>
        public decimal TipoCambio { get; set; }
        public decimal Total { get; set; }
        public string TipoDeComprobante { get; set; }
        public string Exportacion { get; set; }
        public string MetodoPago { get; set; }
        public string LugarExpedicion { get; set; }
        public string NoCertificado { get; set; }
        public string Confirmacion { get; set; }
        public EstatusCfdi estatus { get; set; }
        public ComprobanteEmisor40 Emisor { get; set; }
        public ComprobanteReceptor40 Receptor { get; set; }
        public List<ComprobanteConcepto40> Conceptos { get; set; }
        public TimbreFiscalDigital40 TimbreFiscalDigital { get; set; }
    }
}
