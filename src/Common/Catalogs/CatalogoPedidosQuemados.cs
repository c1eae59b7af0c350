/*
 * A display row for an order list: order id and consecutive, creation and delivery dates, creator
 * and attendant, type, comments, FlujoPedido status, elapsed time, row color and an express flag.
 */
using Common.ValueObjects;
using System;
using System.Drawing;

namespace Common.Catalogs
{
    public class CatalogoPedidosQuemados
    {
        public long idRemision { get; set; }
        public string consecutivo { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaEntrega { get; set; }
        public string usuarioCreacion { get; set; }
        public string atiende { get; set; }
        public string tipo { get; set; }
        public string comentarios { get; set; }
        public FlujoPedido estatus { get; set; }
        /// <summary>
        /// The elapsed time is kept as preformatted text, not a TimeSpan, so it is shown as given.
        /// </summary>
        public string tiempoTranscurrido { get; set; }
        /// <summary>
        /// Uses System.Drawing.Color, so this row depends on that assembly.
        /// </summary>
        public Color colorFondo { get; set; }
        public bool envioExpress { get; set; }
    }
}
