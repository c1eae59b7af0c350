/*
 * Small catalog entry pairing an int id and description with an EstatusEntidad status.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class DisponibilidadProducto
    {
        public int idDisponibilidadProducto { get; set; }
        public string descripcion { get; set; }
        public EstatusEntidad estatus { get; set; }
    }
}
