/*
 * An employee acquisition: a payroll concept code and amount for an employee on a date. It holds
 * branch, EstatusAdquisicion status, financial movement type, comments, a week period, the
 * products involved and audit fields.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class AdquisicionEmpleado
    {
        /// <summary>
        /// A get-only constant fixed at "28". Each entity that carries CODIGO_MODELO has its own
        /// value.
        /// </summary>
        public string CODIGO_MODELO { get; } = "28";
        public long idAdquisicionEmpleado { get; set; }
        public long idEmpleado { get; set; }
        public string codigoConcepto { get; set; }
        public string concepto { get; set; }
        public double monto { get; set; }
        public DateTime fecha { get; set; }
        /// <summary>
        /// The Sucursal object and the separate idSucursalAdquisicion below are stored
        /// independently; nothing here makes them the same branch.
        /// </summary>
        public Sucursal sucursal { get; set; }
        public long idSucursalAdquisicion { get; set; }
        public EstatusAdquisicion estatus { get; set; }
        public TipoMovimientoFinanciero tipo { get; set; }
        public string comentarios { get; set; }
        /// <summary>
        /// A PeriodoSemanas value; Consumo uses the same type for its periods.
        /// </summary>
        public PeriodoSemanas periodos { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public int consecutivo { get; set; }
        public string comentariosEstatus { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until a caller assigns a list.
        /// </summary>
        public List<ProductoAdquisicion> productosAdquisicion { get; set; }
    }
}
