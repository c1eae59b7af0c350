/*
 * Supplier invoice awaiting payment or liquidation: the proveedor and its description, factura
 * number and importe, payment terms and invoice, review, due and payment dates. It also carries
 * two status fields, branch, audit data, product lines, four string columns and a day count.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class PagoLiquidacion
    {
        public string CODIGO_MODELO { get; } = "34";
        public long idPagoLiquidacion { get; set; }
        public Proveedor proveedor { get; set; }
        public string descripcionProveedor { get; set; }
        public string factura { get; set; }
        public double importe { get; set; }
        /// <summary>
        /// An int stored next to fechaFactura and fechaVencimiento; the class does not derive the
        /// due date from it.
        /// </summary>
        public int condicionesPago { get; set; }
        public DateTime fechaFactura { get; set; }
        public DateTime fechaRevision { get; set; }
        public DateTime fechaVencimiento { get; set; }
        public DateTime fechaPago { get; set; }
        public string observaciones { get; set; }
        /// <summary>
        /// estatus uses EstatusEntidad while estatusFactura uses EstatusPagoLiquidacion; the two
        /// are set independently.
        /// </summary>
        public EstatusEntidad estatus { get; set; }
        public string origen { get; set; }
        public EstatusPagoLiquidacion estatusFactura { get; set; }
        public Sucursal sucursal { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public List<ProductoPagoLiquidacion> productosPagoLiquidacion { get; set; }
        /// <summary>
        /// The four c-prefixed members are strings, not numbers like importe, and are filled
        /// independently of it.
        /// </summary>
        public string c130 { get; set; }
        public string c3160 { get; set; }
        public string c6190 { get; set; }
        public string c90 { get; set; }
        public int dias { get; set; }
    }
}
