using Common.Catalogs;
using Common.ValueObjects;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Common.Entities
{
    /// <summary>
    /// Describes one envio from start to finish: the Remision it ships, origin and destination
    /// branches, amounts and status. It also keeps the user and date recorded at each step:
    /// impreso, proceso, cargado, en ruta, entregado, bloqueo, cliente lleva, cancelación and pago.
    /// Trip fields and display values such as viajesEntregados and colorEntregados sit beside the
    /// persisted data. Every member is an auto-property, and nothing is computed or checked.
    /// </summary>
    public class Envio
    {
        /// <summary>
        /// Get-only with a fixed initializer, so every Envio instance reports the same code and
        /// callers cannot reassign it.
        /// </summary>
        public string CODIGO_MODELO { get; } = "26";
        public long idEnvio { get; set; }
        public Remision remision { get; set; }
        public DateTime fechaEntrega { get; set; }
        public Sucursal sucursalOrigen { get; set; }
        public Sucursal sucursalDestino { get; set; }
        public TipoEnvio tipo { get; set; }
        public CatalogoModoEnvio modoEnvio { get; set; }
        /// <summary>
        /// total, abono and restante are set independently; the class does not derive restante from
        /// the other two.
        /// </summary>
        public double total { get; set; }
        public double abono { get; set; }
        public double restante { get; set; }
        public bool montosCeros { get; set; }
        public string envia { get; set; }
        public string comentarios { get; set; }
        public FlujoPedido estatus { get; set; }
        /// <summary>
        /// Defaults to 0 until set, so a fresh instance reads as never printed.
        /// </summary>
        public int numeroImpresion { get; set; }
        public string usuarioImpreso { get; set; }
        public DateTime fechaImpreso { get; set; }
        public DateTime fechaProceso { get; set; }
        public string usuarioProceso { get; set; }
        public DateTime fechaCargado { get; set; }
        public string usuarioCargado { get; set; }
        public DateTime fechaEnRuta { get; set; }
        public string usuarioEnRuta { get; set; }
        public string observacionesSalida { get; set; }
        public Empleado chofer { get; set; }
        public Empleado checador { get; set; }
        public Camion camion { get; set; }
        public DateTime fechaEntregado { get; set; }
        public string usuarioEntregado { get; set; }
        public string observacionesEntrega { get; set; }
        public double kmInicial { get; set; }
        public double kmFinal { get; set; }
        /// <summary>
        /// Both TimeSpan values default to TimeSpan.Zero when not assigned.
        /// </summary>
        public TimeSpan llegadaCliente { get; set; }
        public TimeSpan salidaCliente { get; set; }
        public DateTime fechaBloqueo { get; set; }
        public string usuarioBloqueo { get; set; }
        public DateTime fechaClienteLleva { get; set; }
        public string usuarioClienteLleva { get; set; }
        public string motivoCancelacion { get; set; }
        public DateTime fechaCancelacion { get; set; }
        public string usuarioCancelacion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public DateTime fechaPago { get; set; }
        public string usuarioPago { get; set; }
        public int numeroViaje { get; set; }
        public bool viajeCompleto { get; set; }
        public bool viajePagado { get; set; }
        public bool esFaltante { get; set; }
        /// <summary>
        /// The three "Original" amounts are kept apart from abono, restante and total, so either
        /// set can change without touching the other.
        /// </summary>
        public double abonoOriginal { get; set; }
        public double faltanteOriginal { get; set; }
        public double montoOriginal { get; set; }
        public bool viajesMultiples { get; set; }
        public DateTime fechaEstatus { get; set; }
        public int numeroDeViajes { get; set; }
        public string viajesEntregados { get; set; }
        /// <summary>
        /// System.Drawing.Color is a struct, so an unassigned value is Color.Empty rather than
        /// null.
        /// </summary>
        public Color colorEntregados { get; set; }
        /// <summary>
        /// Not initialized; it stays null until a caller assigns the product list.
        /// </summary>
        public List<ProductoRemision> productosEnvio { get; set; }
    }
}
