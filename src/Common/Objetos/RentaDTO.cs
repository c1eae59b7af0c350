/*
 * A rental's id, consecutive number and EstatusVentas status.
 */
using Common.ValueObjects;

namespace Common.Objetos
{
    public class RentaDTO
    {
        public long idRenta { get; set; }
        public int consecutivo { get; set; }
        public EstatusVentas estatus { get; set; }
    }
}
