/*
 * Data holder for a Sublinea with an int id, a description and an EstatusEntidad.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class Sublinea
    {
        public int idSublinea { get; set; }
        public string descripcion { get; set; }
        public EstatusEntidad estatus { get; set; }
    }
}
