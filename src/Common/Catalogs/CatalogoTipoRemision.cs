/*
 * Int id and description pair for a remission type.
 */
namespace Common.Catalogs
{
    public class CatalogoTipoRemision
    {
        public int idTipo { get; set; }
        public string descripcion { get; set; }
    }
}
