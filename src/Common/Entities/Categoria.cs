/*
 * Category whose salary bounds are decimal, not double as elsewhere.
 */
namespace Common.Entities
{
    public class Categoria
    {
        public int idCategoria { get; set; }
        public string descripcion { get; set; }
        public decimal sueldoMinimo { get; set; }
        public decimal sueldoMaximo { get; set; }
    }
}
