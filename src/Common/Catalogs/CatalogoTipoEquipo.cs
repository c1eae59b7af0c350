/*
 * Holds only an int id; Listas.catalogoTipoEquipo builds ids 1 and 2.
 */
namespace Common.Catalogs
{
    public class CatalogoTipoEquipo
    {
        public int idTipo { get; set; }
    }
}
