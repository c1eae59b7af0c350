/*
 * Data holder for the Receptor of a Comprobante40. Rfc, Nombre, ResidenciaFiscal, NumRegIdTrib,
 * UsoCFDI and RegimenFiscalReceptor are all strings.
 */
namespace Common.Facturacion40
{
    public class ComprobanteReceptor40
    {
        public string Rfc { get; set; }
        public string Nombre { get; set; }
        public string ResidenciaFiscal { get; set; }
        public string NumRegIdTrib { get; set; }
        public string UsoCFDI { get; set; }
        public string RegimenFiscalReceptor { get; set; }
    }
}
