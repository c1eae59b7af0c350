/*
 * An employee consumption charged to a payroll concept. It holds amount, discount amount and
 * remaining balance, discount type and week periods, branch, approver, status, audit data, and
 * lists of movements and products.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class Consumo
    {
        /// <summary>
        /// Unlike the other entities, this CODIGO_MODELO has a setter, so "91" is only the default.
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "91";
        public long idConsumo { get; set; }
        public int consecutivo { get; set; }
        public Empleado empleado { get; set; }
        /// <summary>
        /// The employee and concept text fields are stored beside the Empleado object and
        /// codigoConcepto; they are not derived from them here.
        /// </summary>
        public string empleadoStr { get; set; }
        public string codigoConcepto { get; set; }
        public string conceptoStr { get; set; }
        public DateTime fechaConsumo { get; set; }
        public DateTime fechaInicio { get; set; }
        public DateTime fechaFin { get; set; }
        /// <summary>
        /// No arithmetic links the amount, the discount and the remainder in this class. For
        /// example, a 600 charge with 100 discounts would show 400 left only if a caller stores it.
        /// </summary>
        public double monto { get; set; }
        public double montoDescuento { get; set; }
        public double montoRestante { get; set; }
        public TipoDescuentoPrestamo tipoDescuento { get; set; }
        /// <summary>
        /// Holds the full week period, while periodoActual holds the current one; both use
        /// PeriodoSemanas.
        /// </summary>
        public PeriodoSemanas periodoSemanas { get; set; }
        public PeriodoSemanas periodoActual { get; set; }
        public Sucursal sucursal { get; set; }
        public string autoriza { get; set; }
        public string comentarios { get; set; }
        public EstatusPrestamo estatus { get; set; }
        /// <summary>
        /// A flag carried with the record; this class does not act on it.
        /// </summary>
        public bool soloActualizarEstatus { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public long idEntidad { get; set; }
        public string usuarioCorte { get; set; }
        /// <summary>
        /// Both lists start as null until assigned.
        /// </summary>
        public List<MovimientoConsumo> movimientos { get; set; }
        public List<ProductoConsumo> productos { get; set; }
    }
}
