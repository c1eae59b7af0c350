/*
 * Summary row for a transfer between two branches, given as origin and destination ids, with
 * consecutive, creation date, total, an EstatusVentas and a FlujoPedido status.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class TraspasoSucursal
    {
        public long idTraspaso { get; set; }
        public int consecutivo { get; set; }
        public long idSucursalOrigen { get; set; }
        public long idSucursalDestino { get; set; }
        public DateTime fechaCreacion { get; set; }
        public double total { get; set; }
        public EstatusVentas estatus { get; set; }
        public FlujoPedido estatusFlujo { get; set; }
    }
}
