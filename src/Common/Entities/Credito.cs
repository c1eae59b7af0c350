/*
 * Client credit account holding its current and maximum amounts and audit fields. It also holds
 * two lists, movimientos and creditosProcesar, both null until assigned. CODIGO_MODELO is get-only
 * and fixed at "37".
 */
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class Credito
    {
        public string CODIGO_MODELO { get; } = "37";
        public long idCredito { get; set; }
        public Cliente cliente { get; set; }
        public double creditoActual { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public double creditoMaximo { get; set; }
        public List<MovimientosCredito> movimientos { get; set; }
        public List<long> creditosProcesar { get; set; }
    }
}
