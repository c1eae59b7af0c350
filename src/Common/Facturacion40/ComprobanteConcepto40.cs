namespace Common.Facturacion40
{
    public class ComprobanteConcepto40
    {
        public int consecutivo { get; set; }
        public string ClaveProdServ { get; set; }
        public string NoIdentificacion { get; set; }
        public decimal Cantidad { get; set; }
        public string ClaveUnidad { get; set; }
        public string Unidad { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal Importe { get; set; }
        public decimal Descuento { get; set; }
        public ComprobanteConceptoImpuestos40 Impuestos { get; set; }
    }
}
