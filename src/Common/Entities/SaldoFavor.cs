/*
 * Data holder for a Cliente balance: the current saldoActual plus a list of MovimientosSaldoFavor.
 * No code here derives saldoActual from the movements, and the list is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class SaldoFavor
    {
        public string CODIGO_MODELO { get; } = "38";
        public long idSaldoFavor { get; set; }
        public Cliente cliente { get; set; }
        public double saldoActual { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public List<MovimientosSaldoFavor> movimientos { get; set; }
    }
}
