/*
 * A city with description, its parent Estado and an EstatusEntidad status. Estado in turn points
 * to its Pais.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class Ciudad
    {
        public int idCiudad { get; set; }
        public string descripcion { get; set; }
        public Estado estado { get; set; }
        public EstatusEntidad estatus { get; set; }
    }
}
