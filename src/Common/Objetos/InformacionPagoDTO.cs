/*
 * A sale's status, whether it is paid and the paying branch.
 */
using Common.ValueObjects;

namespace Common.Objetos
{
    public class InformacionPagoDTO
    {
        public EstatusVentas estatus { get; set; }
        public bool pagado { get; set; }
        public string sucursalPago { get; set; }
    }
}
