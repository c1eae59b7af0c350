/*
 * Holds one employee loan: the Empleado and a string form of it, dates, monto, montoDescuento and
 * montoRestante, a discount type, two PeriodoSemanas values, the branch, approver, comments,
 * status and its MovimientoPrestamo list. soloActualizarEstatus and omitirMovimientos are bool
 * flags carried with the data; the class itself reads neither.
 */
using System;
using System.Collections.Generic;
using Common.ValueObjects;

namespace Common.Entities
{
    public class Prestamo
    {
        /// <summary>
        /// Read-only, fixed per instance by its initializer.
        /// </summary>
        public string CODIGO_MODELO { get; } = "22";

        public long idPrestamo { get; set; }
        public Empleado empleado { get; set; }
        public string empleadoStr { get; set; }
        public DateTime fechaPrestamo { get; set; }
        public DateTime fechaInicio { get; set; }
        public DateTime fechaFin { get; set; }
        public double monto { get; set; }
        public double montoDescuento { get; set; }
        /// <summary>
        /// Stored, not computed from monto and the movements; as doubles, 0.1 plus 0.2 yields
        /// 0.30000000000000004, so exact equality on amounts can fail.
        /// </summary>
        public double montoRestante { get; set; }
        public TipoDescuentoPrestamo tipoDescuento { get; set; }
        public PeriodoSemanas periodoSemanas { get; set; }
        public PeriodoSemanas periodoActual { get; set; }
        public Sucursal sucursal { get; set; }
        public string autoriza { get; set; }
        public string comentarios { get; set; }
        public EstatusPrestamo estatus { get; set; }
        public bool soloActualizarEstatus { get; set; }
        public bool omitirMovimientos { get; set; }
        public List<MovimientoPrestamo> movimientos { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
    }
}
