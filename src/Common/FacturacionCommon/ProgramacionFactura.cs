/*
 * Holds one invoice schedule row: which element, by type and id, is to be invoiced with which tax
 * data, plus its status, attempt count, the CFDI values to use and audit data. The parameters of
 * registrarProgramacionFactura carry the names of the properties from idProgramacionFactura
 * through programacionCliente, except the modification user and date.
 */
using Common.ValueObjects;
using System;

namespace Common.FacturacionCommon
{
    public class ProgramacionFactura
    {
        /// <summary>
        /// Starts as "92" on every new instance, while the other properties start at their type
        /// defaults.
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "92";
        public long idProgramacionFactura { get; set; }
        public TipoElemento elemento { get; set; }
        public long idElemento { get; set; }
        public long idDatosFiscales { get; set; }
        public EstatusCfdi estatus { get; set; }
        public long idSucursal { get; set; }
        public int intentos { get; set; }
        public bool enviarCorreo { get; set; }
        public string mensaje { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string regimenFiscal { get; set; }
        public string usoCfdi { get; set; }
        public string metodoPago { get; set; }
        public string formaPago { get; set; }
        public string codigoPostal { get; set; }
        public string codigoFacturacion { get; set; }
        public int moneda { get; set; }
        public bool programacionCliente { get; set; }
        public long idDocumentoContpaq { get; set; }
        public int consecutivo { get; set; }
        public string consecutivoString { get; set; }
        /// <summary>
        /// In validarElementoProgramacionFactura the column of this name is the ticket's creation
        /// date when elemento is 0, otherwise the remision's, falling back to the schedule's own
        /// fechaCreacion.
        /// </summary>
        public DateTime fechaElemento { get; set; }
        public string nombreRazonSocial { get; set; }
        public string serie { get; set; }
        public string folio { get; set; }
        public string correo { get; set; }
        public string filtro { get; set; }
    }
}
