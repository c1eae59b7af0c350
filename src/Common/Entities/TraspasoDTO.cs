/*
 * Lightweight transfer summary: ids, consecutive, order and trip numbers, branch, TipoTraspaso, an
 * EstatusVentas status and a vieneDeTablero bool flag.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class TraspasoDTO
    {
        public long idTraspaso { get; set; }
        public int consecutivo { get; set; }
        public int numeroOrden { get; set; }
        public long idSucursal { get; set; }
        public TipoTraspaso tipo { get; set; }
        public bool vieneDeTablero { get; set; }
        public int numeroViaje { get; set; }
        public EstatusVentas estatus { get; set; }
    }
}
