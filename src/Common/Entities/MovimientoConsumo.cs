/*
 * One consumption movement: the concept code, starting, charged and final amounts, the period and
 * date range it covers, description, status and audit fields.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class MovimientoConsumo
    {
        /// <summary>
        /// Has a setter, so unlike the get-only CODIGO_MODELO in most entities here it can be
        /// overwritten after construction.
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "92";
        public long idMovimientoConsumo { get; set; }
        public long idConsumo { get; set; }
        public string codigoConcepto { get; set; }
        public double montoInicial { get; set; }
        public double montoCobrar { get; set; }
        public double montoFinal { get; set; }
        /// <summary>
        /// The start and end periods and dates are stored as given; nothing enforces that the start
        /// comes before the end.
        /// </summary>
        public PeriodoSemanas periodoInicial { get; set; }
        public PeriodoSemanas periodoFinal { get; set; }
        public DateTime fechaInicial { get; set; }
        public DateTime fechaFinal { get; set; }
        public string descripcion { get; set; }
        public EstatusMovimientoPrestamoAhorro estatus { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
    }
}
