/*
 * Data holder for one Conceptos line. It carries a nested Impuestos object and also flat Impuesto,
 * TipoFactor, TasaOCuota and montoImpuesto fields.
 */
namespace Common.Facturacion40
{
    public class ComprobanteConcepto40
    {
        public int consecutivo { get; set; }
        public long idRemision { get; set; }
        public long idProducto { get; set; }
        public string ClaveProdServ { get; set; }
        public string NoIdentificacion { get; set; }
        public decimal Cantidad { get; set; }
        public string ClaveUnidad { get; set; }
        public string Unidad { get; set; }
        public string Descripcion { get; set; }
        public decimal ValorUnitario { get; set; }
        /// <summary>
        /// Importe, ValorUnitario, Cantidad and Descuento are stored separately; nothing here
        /// computes Importe from the others.
        /// </summary>
        public decimal Importe { get; set; }
        public decimal Descuento { get; set; }
        public ComprobanteConceptoImpuestos40 Impuestos { get; set; }
        public string ObjetoImp { get; set; }
        public string Impuesto { get; set; }
        public string TipoFactor { get; set; }
        /// <summary>
        /// A string here but a decimal on ComprobanteConceptoImpuestosTraslado40, so moving the
        /// value between the two needs a parse or a format step.
        /// </summary>
        public string TasaOCuota { get; set; }
        public decimal montoImpuesto { get; set; }
    }
}
