/*
 * Catalog entry for a municipality tied to one Estado, with a description and an EstatusEntidad
 * status.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class Municipio
    {
        public int idMunicipio { get; set; }
        public string descripcion { get; set; }
        public Estado estado { get; set; }
        public EstatusEntidad estatus { get; set; }
    }
}
