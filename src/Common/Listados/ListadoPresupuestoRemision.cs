/*
 * One row of a remision listing, keyed by idRemision: quote number, consecutive, client name,
 * amount, the person attending, date and EstatusVentas status.
 */
using Common.ValueObjects;
using System;

namespace Common.Listados
{
    public class ListadoPresupuestoRemision
    {
        public long idRemision { get; set; }
        public int numeroCotizacion { get; set; }
        public int consecutivo { get; set; }
        public string cliente { get; set; }
        public double monto { get; set; }
        public string atiende { get; set; }
        public DateTime fecha { get; set; }
        public EstatusVentas estatus { get; set; }
    }
}
