namespace Common.Entities
{
    public class Sucursal
    {
        public long idSucursal { get; set; }
    }
}
