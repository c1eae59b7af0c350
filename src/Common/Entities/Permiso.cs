/*
 * Permission entry holding an int id, a description and an int padre stored as given.
 */
namespace Common.Entities
{
    public class Permiso
    {
        public int idPermiso { get; set; }
        public string descripcion { get; set; }
        public int padre { get; set; }
    }
}
