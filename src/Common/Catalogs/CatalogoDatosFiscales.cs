/*
 * A short list row that holds a fiscal-data id with its RFC and its business name.
 */
namespace Common.Catalogs
{
    public class CatalogoDatosFiscales
    {
        public long idDatosFiscales { get; set; }
        public string rfc { get; set; }
        public string nombreRazonSocial { get; set; }
    }
}
