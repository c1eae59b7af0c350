/*
 * Records one withdrawal at a Sucursal: identifier, consecutive, montoRetirado and
 * montoDisponible, the reporting and authorizing users, print count, printer and print machine,
 * and audit fields.
 */
using System;

namespace Common.Entities
{
    public class Retiro
    {
        /// <summary>
        /// Get-only, fixed per instance by its initializer.
        /// </summary>
        public string CODIGO_MODELO { get; } = "33";
        public long idRetiro { get; set; }
        public int identificador { get; set; }
        public int consecutivo { get; set; }
        public double montoRetirado { get; set; }
        public Sucursal sucursal { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioReportar { get; set; }
        public string usuarioAutoriza { get; set; }
        /// <summary>
        /// Stored beside montoRetirado; the class does not check one against the other.
        /// </summary>
        public double montoDisponible { get; set; }
        public int numeroImpresion { get; set; }
        public string impresora { get; set; }
        public string maquinaImpresion { get; set; }
    }
}
