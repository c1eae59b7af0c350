/*
 * Simple card data: three strings and a DateTime that stays MinValue until it is set.
 */
using System;

namespace Common.Controles
{
    public class CardControlSimple
    {
        public string Consecutivo { get; set; }
        public string Estatus { get; set; }
        public string Chofer { get; set; }
        public DateTime Fecha { get; set; }
    }
}
