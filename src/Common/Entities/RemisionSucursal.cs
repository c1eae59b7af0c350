/*
 * Summary row for a remission at a branch: ids, consecutive, creation date, total, and two
 * statuses kept side by side, an EstatusVentas and a FlujoPedido.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class RemisionSucursal
    {
        public long idRemision { get; set; }
        public int consecutivo { get; set; }
        public long idSucursal { get; set; }
        public long idCliente { get; set; }
        public DateTime fechaCreacion { get; set; }
        public double total { get; set; }
        public EstatusVentas estatus { get; set; }
        public FlujoPedido estatusFlujo { get; set; }
    }
}
