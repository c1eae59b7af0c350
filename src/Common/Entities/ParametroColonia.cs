/*
 * One distance band for delivery pricing: kmInicial to kmFinal, cost per km, a parametro, and
 * separate envio amounts for regular days and Sunday or holiday.
 */
using System;

namespace Common.Entities
{
    public class ParametroColonia
    {
        public long idParametroColonia { get; set; }
        /// <summary>
        /// The band limits are stored as given; nothing checks that kmInicial is below kmFinal or
        /// that bands do not overlap.
        /// </summary>
        public double kmInicial { get; set; }
        public double kmFinal { get; set; }
        public double costoKM { get; set; }
        public double parametro { get; set; }
        public double envio { get; set; }
        public double envioDomingoFestivo { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
