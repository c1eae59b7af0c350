/*
 * The workflow of a branch transfer. It has largely the same stage fields as FlujoRemision but no
 * front stage, odometer, client times, payment or product list. It adds a trip cost and keeps
 * driver, checker, truck, trip number and assigned area.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class FlujoTraspaso
    {
        public long idTraspaso { get; set; }
        public FlujoPedido estatus { get; set; }
        public DateTime fechaGuardado { get; set; }
        public DateTime fechaImpreso { get; set; }
        public string usuarioImpresion { get; set; }
        public string impresora { get; set; }
        public DateTime fechaProceso { get; set; }
        public string usuarioProceso { get; set; }
        public DateTime fechaCargando { get; set; }
        public string usuarioCargando { get; set; }
        public DateTime fechaRuta { get; set; }
        public string usuarioRuta { get; set; }
        public string observacionSalida { get; set; }
        /// <summary>
        /// Driver, truck and checker are full objects, as in FlujoRemision.
        /// </summary>
        public Empleado chofer { get; set; }
        public Camion camion { get; set; }
        public Empleado checador { get; set; }
        public DateTime fechaEntregado { get; set; }
        public string usuarioEntregado { get; set; }
        public string observacionEntrega { get; set; }
        public DateTime fechaCancelado { get; set; }
        public string usuarioCancelado { get; set; }
        public string motivoCancelacion { get; set; }
        /// <summary>
        /// The trip number appears after the stage fields here; the order of fields has no effect.
        /// </summary>
        public int numeroViaje { get; set; }
        public DateTime fechaClienteLleva { get; set; }
        public string usuarioClienteLleva { get; set; }
        public DateTime fechaNoEntregado { get; set; }
        public string usuarioNoEntregado { get; set; }
        public string observacionNoEntregado { get; set; }
        /// <summary>
        /// The trip cost is a double; FlujoRemision has no matching field.
        /// </summary>
        public double costoViaje { get; set; }
        public string viajeCompleto { get; set; }
        public double abonoOriginal { get; set; }
        public string tipoViaje { get; set; }
        /// <summary>
        /// The assigned area is a long id, as in FlujoRemision.
        /// </summary>
        public long areaAsignada { get; set; }
    }
}
