/*
 * Shipment row joining a FlujoPedido status with its text, money totals, trip data and timestamps.
 */
using Common.ValueObjects;
using System;

namespace Common.Catalogs
{
    public class CatalogoEnvio
    {
        public long idEnvio { get; set; }
        public int consecutivo { get; set; }
        public string descripcion { get; set; }
        public FlujoPedido estatus { get; set; }
        public string estatusDescripcion { get; set; }
        public long idRemision { get; set; }
        /// <summary>
        /// Each DateTime here stays DateTime.MinValue when not assigned. A shipment that was never
        /// cancelled, delivered or paid therefore shows that value rather than null.
        /// </summary>
        public DateTime fechaCancelacion { get; set; }
        public string usuarioCancelacion { get; set; }
        public string motivoCancelacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaEntrega { get; set; }
        public DateTime fechaPago { get; set; }
        /// <summary>
        /// total, abono and restante are separate doubles. Nothing in this type recalculates one
        /// from the others.
        /// </summary>
        public double total { get; set; }
        public double abono { get; set; }
        public double restante { get; set; }
        public string modoEnvio { get; set; }
        public string tipoCadena { get; set; }
        public string origen { get; set; }
        public string comentarios { get; set; }
        public long idSucursal { get; set; }
        public int tipo { get; set; }
        public int numeroViaje { get; set; }
        public bool viajeCompleto { get; set; }
        public bool viajePagado { get; set; }
    }
}
