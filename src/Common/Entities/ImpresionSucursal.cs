/*
 * Print header settings for a branch: title, subtitle, address, municipality, rfc and abreviatura,
 * keyed by idConfiguracion.
 */
namespace Common.Entities
{
    public class ImpresionSucursal
    {
        public int idConfiguracion { get; set; }
        public Sucursal sucursal { get; set; }
        public string titulo { get; set; }
        public string subTitulo { get; set; }
        public string direccion { get; set; }
        public string municipio { get; set; }
        public string rfc { get; set; }
        public string abreviatura { get; set; }
    }
}
