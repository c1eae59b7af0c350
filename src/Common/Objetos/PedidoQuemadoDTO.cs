/*
 * Elapsed time as text with a System.Drawing background color.
 */
using System.Drawing;

namespace Common.Objetos
{
    public class PedidoQuemadoDTO
    {
        public string tiempoTranscurrido { get; set; }
        public Color colorFondo { get; set; }
    }
}
