/*
 * Holds only the UUID of a Comprobante40, as a string.
 */
namespace Common.Facturacion40
{
    public class TimbreFiscalDigital40
    {
        public string UUID { get; set; }
    }
}
