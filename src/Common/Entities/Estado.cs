namespace Common.Entities
{
    public class Estado
    {
        public int idEstado { get; set; }
        public string descripcion { get; set; }
    }
}
