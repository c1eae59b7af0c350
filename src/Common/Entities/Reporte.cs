/*
 * Holds report options: a TipoReporte, Sucursal and Ubicacion filters, and two flags that default
 * to false.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class Reporte
    {
        public TipoReporte tipoReporte { get; set; }
        public Sucursal sucursal { get; set; }
        public Ubicacion ubicacion { get; set; }
        public bool muestraExistencia { get; set; }
        public bool mostrarProductosReferenciados { get; set; }
    }
}
