/*
 * Reduced Devolucion shape carrying only its id, identifying numbers, folio and sales status, with
 * no amounts, products or audit fields.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class DevolucionDTO
    {
        public long idDevolucion { get; set; }
        public int identificador { get; set; }
        public int consecutivo { get; set; }
        public int folio { get; set; }
        public EstatusVentas estatus { get; set; }
    }
}
