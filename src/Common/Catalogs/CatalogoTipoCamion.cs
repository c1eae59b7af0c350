/*
 * A truck type id and name, as returned by Listas.catalogoTipoCamion with ids 1 through 4.
 */
namespace Common.Catalogs
{
    public class CatalogoTipoCamion
    {
        public int idTipo { get; set; }
        public string descripcion { get; set; }
    }
}
