/*
 * Data holder for an UnidadCompra with an int id, a description and an EstatusEntidad.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class UnidadCompra
    {
        public int idUnidadCompra { get; set; }
        public string descripcion { get; set; }
        public EstatusEntidad estatus { get; set; }
    }
}
