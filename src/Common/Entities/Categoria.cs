namespace Common.Entities
{
    public class Categoria
    {
        public int idCategoria { get; set; }
        public string descripcion { get; set; }
    }
}
