/*
 * Single payroll movement linking a Nomina and an Empleado to a concept code and description, a
 * date, amount, reference, week period and TipoMovimientoFinanciero modo. It also stores a
 * settable model code and id, a ventanaMovimientos flag and audit fields.
 */
using System;
using Common.ValueObjects;

namespace Common.Entities
{
    public class MovimientoNomina
    {
        public string CODIGO_MODELO { get; } = "88";

        public long idMovimientoNomina { get; set; }
        public Nomina nomina { get; set; }
        public Empleado empleado { get; set; }
        public string codigoConcepto { get; set; }
        public string descripcionConcepto { get; set; }
        public DateTime fechaMovimiento { get; set; }
        public double monto { get; set; }
        public string referencia { get; set; }
        public PeriodoSemanas periodoSemanas { get; set; }
        public string comentarios { get; set; }
        /// <summary>
        /// Unlike the get-only CODIGO_MODELO above, codigoModelo and idModelo are ordinary settable
        /// values stored exactly as given.
        /// </summary>
        public string codigoModelo { get; set; }
        public long idModelo { get; set; }
        public bool ventanaMovimientos { get; set; }
        /// <summary>
        /// Declared int despite the Str suffix; it is stored separately from the bool
        /// ventanaMovimientos and is not derived from it.
        /// </summary>
        public int ventanaMovimientosStr { get; set; }
        public TipoMovimientoFinanciero modo { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
    }
}
