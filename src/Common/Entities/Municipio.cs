namespace Common.Entities
{
    public class Municipio
    {
        public int idMunicipio { get; set; }
        public string descripcion { get; set; }
    }
}
