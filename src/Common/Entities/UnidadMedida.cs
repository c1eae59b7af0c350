/*
 * Data holder for an UnidadMedida. simbolo is an int, while the key, name and description are
 * strings.
 */
namespace Common.Entities
{
    public class UnidadMedida
    {
        public int idUnidadMedida { get; set; }
        public string claveUnidadMedida { get; set; }
        public string nombre { get; set; }
        public string descripcion { get; set; }
        public int simbolo { get; set; }
    }
}
