/*
 * Data holder mapping a colonia id to a zona string within a Sucursal id.
 */
namespace Common.Entities
{
    public class ZonaColonia
    {
        public int idZonaColonia { get; set; }
        public long idColonia { get; set; }
        public string zona { get; set; }
        public long idSucursal { get; set; }
    }
}
