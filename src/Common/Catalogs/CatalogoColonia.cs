/*
 * Neighborhood row with four double amounts or distances, a TipoColonia type and an EstatusEntidad
 * status. Because the amounts are double, sums of them can carry binary rounding.
 */
using Common.ValueObjects;

namespace Common.Catalogs
{
    public class CatalogoColonia
    {
        public long idColonia { get; set; }
        public string descripcion { get; set; }
        public string municipio { get; set; }
        public string codigoPostal { get; set; }
        public double parametro { get; set; }
        public double flete { get; set; }
        public double fleteDomingo { get; set; }
        public double kilometros { get; set; }
        public double costoKm { get; set; }
        public TipoColonia tipo { get; set; }
        public EstatusEntidad estatus { get; set; }
        public string zona { get; set; }
        public string filtro { get; set; }
    }
}
