/*
 * Int id, code and description for an acquisition type.
 */
namespace Common.Entities
{
    public class CatalogoAdquisicion
    {
        public int idCatalogoAdquisicion { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
    }
}
