/*
 * A neighborhood with country, state, municipality and postal code. It holds a parametro, weekday
 * and Sunday freight amounts, distance and cost per kilometre, type, zone, status and audit
 * fields.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class Colonia
    {
        /// <summary>
        /// A get-only constant fixed at "32".
        /// </summary>
        public string CODIGO_MODELO { get; } = "32";
        public long idColonia { get; set; }
        public string descripcion { get; set; }
        public Pais pais { get; set; }
        public Estado estado { get; set; }
        public Municipio municipio { get; set; }
        public string codigoPostal { get; set; }
        public double parametro { get; set; }
        /// <summary>
        /// Two freight amounts are stored, the second for Sundays. This class does not choose
        /// between them.
        /// </summary>
        public double flete { get; set; }
        public double fleteDomingo { get; set; }
        /// <summary>
        /// Distance and cost per kilometre are stored apart, and nothing here multiplies them. For
        /// example, 12 km at 8.5 would give 102.
        /// </summary>
        public double kilometros { get; set; }
        public double costoKm { get; set; }
        public TipoColonia tipo { get; set; }
        public EstatusEntidad estatus { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public ZonaColonia zona { get; set; }
    }
}
