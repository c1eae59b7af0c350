/*
 * A pending delivery line: product, consecutive, trip number, quantity and its FlujoPedido status.
 */
using Common.ValueObjects;

namespace Common.Objetos
{
    public class EntregaPendiente
    {
        public long idProducto { get; set; }
        public string consecutivo { get; set; }
        public int numeroViaje { get; set; }
        public double cantidad { get; set; }
        public FlujoPedido estatus { get; set; }
    }
}
