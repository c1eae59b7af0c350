/*
 * Printer settings for one machine and print element, with a thermal flag and a NumeroCopias
 * count.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class ConfiguracionImpresoras
    {
        public int idConfiguracion { get; set; }
        public string nombreImpresora { get; set; }
        public string nombreEquipo { get; set; }
        public string elementoImpresion { get; set; }
        public bool esTermica { get; set; }
        /// <summary>
        /// A text form of esTermica that is set independently; this class does not update it.
        /// </summary>
        public string esTermicaTexto { get; set; }
        public NumeroCopias numeroCopias { get; set; }
    }
}
