/*
 * Links an address to its client with an incidencia text and a phone number.
 */
namespace Common.Catalogs
{
    public class CatalogoValidacionDomicilio
    {
        public long idDomicilio { get; set; }
        /// <summary>
        /// The short street-and-number line is kept beside the full address text; the two are set
        /// independently.
        /// </summary>
        public string domicilioCalleNumero { get; set; }
        public string domicilioCompleto { get; set; }
        public long idCliente { get; set; }
        public string cliente { get; set; }
        public string incidencia { get; set; }
        public string telefono { get; set; }
    }
}
