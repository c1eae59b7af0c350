/*
 * Catalog entry with an int id, a description and an EstatusEntidad status.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class Linea
    {
        public int idLinea { get; set; }
        public string descripcion { get; set; }
        public EstatusEntidad estatus { get; set; }
    }
}
