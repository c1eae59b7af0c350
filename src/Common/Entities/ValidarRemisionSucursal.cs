/*
 * Data holder pairing a Remision id and consecutive with a Sucursal id.
 */
namespace Common.Entities
{
    public class ValidarRemisionSucursal
    {
        public long idRemision { get; set; }
        public int consecutivo { get; set; }
        public long idSucursal { get; set; }
    }
}
