/*
 * A state with description, its parent Pais and an EstatusEntidad status. Ciudad points to it.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class Estado
    {
        public int idEstado { get; set; }
        public string descripcion { get; set; }
        public Pais pais { get; set; }
        public EstatusEntidad estatus { get; set; }
    }
}
