/*
 * One movement on a credit, with the type, origin and folio, starting, movement and final amounts,
 * and the branch and date of origin and of processing. It also carries display strings, selection
 * and processing flags, and links to a remision and payment form.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class MovimientosCredito
    {
        public string CODIGO_MODELO { get; } = "86";
        public long idMovimientoCredito { get; set; }
        public long idCredito { get; set; }
        public TipoMovimientoFinanciero tipo { get; set; }
        public OrigenMovimientoFinanciero origen { get; set; }
        public DateTime fechaOrigen { get; set; }
        public Sucursal sucursal { get; set; }
        public int folio { get; set; }
        public string comentarios { get; set; }
        /// <summary>
        /// montoInicial, monto and montoFinal are independent fields; the class does not compute
        /// montoFinal.
        /// </summary>
        public double montoInicial { get; set; }
        public double monto { get; set; }
        public double montoFinal { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        /// <summary>
        /// procesado and seleccionado default to false when not set.
        /// </summary>
        public bool procesado { get; set; }
        public bool seleccionado { get; set; }
        public long idRemision { get; set; }
        public long idFormaPago { get; set; }
        public string referencia { get; set; }
        /// <summary>
        /// The Str fields are separate strings next to sucursal, sucursalProceso and fechaProceso;
        /// nothing here fills them from those values.
        /// </summary>
        public string sucursalStr { get; set; }
        public string sucursalProcesoStr { get; set; }
        public Sucursal sucursalProceso { get; set; }
        public DateTime fechaProceso { get; set; }
        public string fechaProcesoStr { get; set; }
        /// <summary>
        /// An int rather than a bool, so any integer can be stored here.
        /// </summary>
        public int tieneAjustes { get; set; }
        public double valorRegistro { get; set; }
        public string filtro { get; set; }
    }
}
