/*
 * A named extension with two lunch-time texts and a flag for whether lunch time applies.
 */
namespace Common.Entities
{
    public class Extension
    {
        public long idExtension { get; set; }
        public string nombre { get; set; }
        public string extension { get; set; }
        /// <summary>
        /// Both times are strings, not TimeSpan, so callers must parse them.
        /// </summary>
        public string horaComidaSemana { get; set; }
        public string horaComidaFin { get; set; }
        public bool aplicaHoraComida { get; set; }
    }
}
