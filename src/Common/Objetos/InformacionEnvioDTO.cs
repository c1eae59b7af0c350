/*
 * Shipping state of a remision: shipment and remision ids, FlujoPedido status, whether it exists
 * and is paid, destination and paying branch, trip data, and the original payment, shortfall and
 * amount. idSucursalPago is a string, while idSucursalDestino is a long.
 */
using Common.ValueObjects;
using System;

namespace Common.Objetos
{
    public class InformacionEnvioDTO
    {
        public long idEnvio { get; set; }
        public long idRemision { get; set; }
        public FlujoPedido estatus { get; set; }
        public bool existe { get; set; }
        public bool pagado { get; set; }
        public long idSucursalDestino { get; set; }
        public string idSucursalPago { get; set; }
        public TipoEnvio tipo { get; set; }
        public int numeroViaje { get; set; }
        public string viajeCompleto { get; set; }
        public string viajePagado { get; set; }
        public DateTime fechaEstatus { get; set; }
        public string tipoViaje { get; set; }
        public double abonoOriginal { get; set; }
        public double faltanteOriginal { get; set; }
        public double montoOriginal { get; set; }
    }
}
