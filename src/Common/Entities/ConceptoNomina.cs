/*
 * A payroll concept with code, description, a weekly-discount flag, a TipoMovimientoFinanciero
 * mode and a status.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class ConceptoNomina
    {
        public int idConceptoNomina { get; set; }
        public string codigoConcepto { get; set; }
        public string descripcion { get; set; }
        public bool descuentoSemanal { get; set; }
        public TipoMovimientoFinanciero modo { get; set; }
        public EstatusEntidad estatus { get; set; }
    }
}
