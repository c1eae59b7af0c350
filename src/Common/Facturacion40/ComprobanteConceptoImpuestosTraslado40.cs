/*
 * Data holder for one Traslados entry, with decimal Base, TasaOCuota and Importe, and string
 * Impuesto and TipoFactor.
 */
namespace Common.Facturacion40
{
    public class ComprobanteConceptoImpuestosTraslado40
    {
        public int consecutivo { get; set; }
        public decimal Base { get; set; }
        public string Impuesto { get; set; }
        public string TipoFactor { get; set; }
        public decimal TasaOCuota { get; set; }
        public decimal Importe { get; set; }
    }
}
