/*
 * Data holder for checking an envio, with ids, a trip number, an existe flag, and two FlujoPedido
 * values, estatus and estatusCentral, that are set independently.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class ValidarEnvioSucursal
    {
        public long idEnvio { get; set; }
        public long idRemision { get; set; }
        public int consecutivo { get; set; }
        public int numeroViaje { get; set; }
        public FlujoPedido estatus { get; set; }
        public bool existe { get; set; }
        public FlujoPedido estatusCentral { get; set; }
    }
}
