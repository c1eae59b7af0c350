namespace Common.Entities
{
    public class Proveedor
    {
        public long idProveedor { get; set; }
    }
}
