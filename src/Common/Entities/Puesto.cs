/*
 * Two-field data holder with an int id and a description, and no behavior.
 */
namespace Common.Entities
{
    public class Puesto
    {
        public int idPuesto { get; set; }
        public string descripcion { get; set; }
    }
}
