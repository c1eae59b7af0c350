/*
 * Data holder for the Emisor of a Comprobante40, with an int id, Rfc, Nombre and RegimenFiscal.
 */
namespace Common.Facturacion40
{
    public class ComprobanteEmisor40
    {
        public int idEmisor { get; set; }
        public string Rfc { get; set; }
        public string Nombre { get; set; }
        public string RegimenFiscal { get; set; }
    }
}
