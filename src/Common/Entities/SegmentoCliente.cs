/*
 * Catalog entry for a client segment: an int id, a description and an EstatusEntidad status.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class SegmentoCliente
    {
        public int idSegmentoCliente { get; set; }
        public string descripcion { get; set; }
        public EstatusEntidad estatus { get; set; }
    }
}
