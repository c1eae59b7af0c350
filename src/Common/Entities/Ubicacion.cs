/*
 * Data holder for an Ubicacion within a Sucursal, with a key, a description and a separate
 * textMostrar string that nothing here builds from the other two.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class Ubicacion
    {
        public string CODIGO_MODELO { get; set; } = "16";
        public long idUbicacion { get; set; }
        public string claveUbicacion { get; set; }
        public string descripcion { get; set; }
        public string textMostrar { get; set; }
        public EstatusEntidad estatus { get; set; }
        public Sucursal sucursal { get; set; }
    }
}
