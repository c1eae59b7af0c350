/*
 * Carries one shipment's identifiers: its remision, consecutive, origin and destination branch
 * ids, TipoEnvio, and a vieneDeVentana flag.
 */
using Common.ValueObjects;

namespace Common.Objetos
{
    public class EnvioDTO
    {
        public long idEnvio { get; set; }
        public long idRemision { get; set; }
        public int consecutivo { get; set; }
        public long idSucursalOrigen { get; set; }
        public long idSucursalDestino { get; set; }
        public TipoEnvio tipo { get; set; }
        public bool vieneDeVentana { get; set; }
    }
}
