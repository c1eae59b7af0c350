/*
 * One movement on a credit balance, with its type, origin, date, branch, folio, comments,
 * starting, movement and final amounts, and creation audit.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class MovimientosSaldoFavor
    {
        public string CODIGO_MODELO { get; } = "87";
        public long idMovimientoSaldoFavor { get; set; }
        public long idSaldoFavor { get; set; }
        public TipoMovimientoFinanciero tipo { get; set; }
        public OrigenMovimientoFinanciero origen { get; set; }
        public DateTime fechaOrigen { get; set; }
        public Sucursal sucursal { get; set; }
        public int folio { get; set; }
        public string comentarios { get; set; }
        /// <summary>
        /// The three amounts are set independently; none is derived here.
        /// </summary>
        public double montoInicial { get; set; }
        public double monto { get; set; }
        public double montoFinal { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
    }
}
