/*
 * Data holder pairing a solicita string with a Sucursal id.
 */
namespace Common.Entities
{
    public class SolicitaOrden
    {
        public int idSolicitaOrden { get; set; }
        public string solicita { get; set; }
        public long idSucursal { get; set; }
    }
}
