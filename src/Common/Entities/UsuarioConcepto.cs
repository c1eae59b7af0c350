/*
 * Data holder pairing an usuario string with a codigoConcepto string.
 */
namespace Common.Entities
{
    public class UsuarioConcepto
    {
        public int id { get; set; }
        public string usuario { get; set; }
        public string codigoConcepto { get; set; }
    }
}
