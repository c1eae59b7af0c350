/*
 * Holds only an int id for a shipping mode.
 */
namespace Common.Catalogs
{
    public class CatalogoModoEnvio
    {
        public int idModoEnvio { get; set; }
    }
}
