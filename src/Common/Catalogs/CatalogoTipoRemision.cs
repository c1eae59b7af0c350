namespace Common.Catalogs
{
    public class CatalogoTipoRemision
    {
        public int idTipo { get; set; }
    }
}
