/*
 * Int id and description pair for a state.
 */
namespace Common.Catalogs
{
    public class CatalogoEstado
    {
        public int idEstado { get; set; }
        public string descripcion { get; set; }
    }
}
