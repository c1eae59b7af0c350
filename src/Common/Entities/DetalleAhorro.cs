/*
 * Plain data holder for one savings-detail entry: the montoInicial, montoAhorro and montoFinal
 * amounts, the Nomina and movement id it belongs to, and who created it. No member computes
 * another.
 */
using System;

namespace Common.Entities
{
    public class DetalleAhorro
    {
        public string CODIGO_MODELO { get; } = "90";

        public long idDetalleAhorro { get; set; }
        public long idAhorro { get; set; }
        public double montoInicial { get; set; }
        public double montoAhorro { get; set; }
        public double montoFinal { get; set; }
        public Nomina nomina { get; set; }
        public long idMovimientoNomina { get; set; }
        public string comentarios { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
    }
}
