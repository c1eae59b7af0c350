/*
 * Country record: an int id plus description, nacionalidad and clave strings.
 */
namespace Common.Entities
{
    public class Pais
    {
        public int idPais { get; set; }
        public string descripcion { get; set; }
        public string nacionalidad { get; set; }
        public string clave { get; set; }
    }
}
