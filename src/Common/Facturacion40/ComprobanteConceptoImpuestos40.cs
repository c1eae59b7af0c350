/*
 * Wraps the Traslados list for one Conceptos line; the list is null until assigned.
 */
using System.Collections.Generic;

namespace Common.Facturacion40
{
    public class ComprobanteConceptoImpuestos40
    {
        public List<ComprobanteConceptoImpuestosTraslado40> Traslados { get; set; }
    }
}
