/*
 * Id and description pair. Listas.catalogoSucursales fills it with id 0 for "TODAS".
 */
namespace Common.Catalogs
{
    public class CatalogoGenerico
    {
        public long idCatalogoGenerico { get; set; }
        public string descripcion { get; set; }
    }
}
