/*
 * The workflow of an order trip. Its stages (saved, printed, process, loading, route, delivered,
 * cancelled, client takes it, front, not delivered) each have their own user, date and notes. It
 * also holds driver, checker and truck, odometer readings, client arrival and departure, trip
 * texts, payment data, status date and the products carried.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class FlujoRemision
    {
        public long idRemision { get; set; }
        /// <summary>
        /// The current FlujoPedido stage; the per-stage fields keep their own values.
        /// </summary>
        public FlujoPedido estatus { get; set; }
        public int numeroViaje { get; set; }
        public DateTime fechaGuardado { get; set; }
        public DateTime fechaImpreso { get; set; }
        public string usuarioImpresion { get; set; }
        public string impresora { get; set; }
        public DateTime fechaProceso { get; set; }
        public string usuarioProceso { get; set; }
        /// <summary>
        /// The assigned area is a long id, not an object.
        /// </summary>
        public long areaAsignada { get; set; }
        public DateTime fechaCargando { get; set; }
        public string usuarioCargando { get; set; }
        public DateTime fechaRuta { get; set; }
        public string usuarioRuta { get; set; }
        public string observacionSalida { get; set; }
        /// <summary>
        /// Driver and checker are full Empleado objects, and the truck is a Camion object, not ids.
        /// </summary>
        public Empleado chofer { get; set; }
        public Empleado checador { get; set; }
        public Camion camion { get; set; }
        public DateTime fechaEntregado { get; set; }
        public string usuarioEntregado { get; set; }
        public string observacionEntrega { get; set; }
        /// <summary>
        /// Both odometer readings are stored and the distance is not computed here. For example,
        /// 1250 minus 1210 would give 40 km.
        /// </summary>
        public double kmInicial { get; set; }
        public double kmFinal { get; set; }
        /// <summary>
        /// These are TimeSpan values, so they hold a time without a date, unlike the DateTime stage
        /// fields.
        /// </summary>
        public TimeSpan llegadaCliente { get; set; }
        public TimeSpan salidaCliente { get; set; }
        public DateTime fechaCancelado { get; set; }
        public string usuarioCancelado { get; set; }
        public string motivoCancelacion { get; set; }
        public string usuarioClienteLleva { get; set; }
        public DateTime fechaClienteLleva { get; set; }
        public string usuarioFrente { get; set; }
        public DateTime fechaFrente { get; set; }
        /// <summary>
        /// The branch id for the front stage, stored apart from other branch data.
        /// </summary>
        public long idSucursalFrente { get; set; }
        public DateTime fechaNoEntregado { get; set; }
        public string usuarioNoEntregado { get; set; }
        public string observacionNoEntregado { get; set; }
        /// <summary>
        /// viajeCompleto and tipoViaje are strings, not bools or enums.
        /// </summary>
        public string viajeCompleto { get; set; }
        public string tipoViaje { get; set; }
        public bool esFaltante { get; set; }
        /// <summary>
        /// The original payment amount and the paid flag are set independently.
        /// </summary>
        public double abonoOriginal { get; set; }
        public bool pagado { get; set; }
        public DateTime fechaEstatus { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until trip products are assigned.
        /// </summary>
        public List<ProductoEnvio> productosViaje { get; set; }
    }
}
