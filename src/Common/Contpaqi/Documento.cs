/*
 * Invoice document sent through CONTPAQi. It joins the source element (elemento, idElemento,
 * consecutivoElemento) to the SDK series and folio, the payment and tax fields, the stamping state
 * and optional sections.
 */
using Common.Entities;
using Common.FacturacionCommon;
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Contpaqi
{
    public class Documento
    {
        /// <summary>
        /// Unlike the get-only CODIGO_MODELO on Ahorro or Cliente, this one has a setter, so it can
        /// be changed from its default of "80".
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "80";
        public long idDocumentoContpaqi { get; set; }
        public TipoElemento elemento { get; set; }
        public long idElemento { get; set; }
        public string serie { get; set; }
        public int folio { get; set; }
        public string codigoConcepto { get; set; }
        public long idSucursal { get; set; }
        public int idDocumento { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        /// <summary>
        /// timbrado is a bool here, while CatalogoComprobantes keeps the same name as a string.
        /// </summary>
        public bool timbrado { get; set; }
        public DateTime fechaTimbrado { get; set; }
        public string usuarioTimbrado { get; set; }
        public int moneda { get; set; }
        public string formaPago { get; set; }
        public string metodoPago { get; set; }
        public string regimenFiscal { get; set; }
        public string usoCfdi { get; set; }
        public bool documentosGenerados { get; set; }
        public int idEmpresaContpaq { get; set; }
        public string rutaDocumentos { get; set; }
        public DatosFiscales datosFiscales { get; set; }
        public int consecutivoElemento { get; set; }
        public string razonSocialGenerica { get; set; }
        public string correoGenerico { get; set; }
        public string mensaje { get; set; }
        public string observaciones { get; set; }
        /// <summary>
        /// seccionada, seccionadaLibre and nuevoProceso are bools here but ints on
        /// CatalogoComprobantes, so mapping between the two types needs conversion.
        /// </summary>
        public bool seccionada { get; set; }
        public int numeroSeccion { get; set; }
        public long idSeccionFactura { get; set; }
        public double monto { get; set; }
        public long sucursalElemento { get; set; }
        public DateTime fechaElemento { get; set; }
        public bool seccionadaLibre { get; set; }
        public bool nuevoProceso { get; set; }
        /// <summary>
        /// elementos and secciones start as null. Callers must assign a list before adding items,
        /// or the add throws NullReferenceException.
        /// </summary>
        public List<ElementoFactura> elementos { get; set; }
        public List<SeccionFactura> secciones { get; set; }
    }
}
