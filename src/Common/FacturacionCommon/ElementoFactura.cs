/*
 * Links an element of a given type and date to a consolidated element through
 * idElementoConsolidado, with an integer esPrincipal mark.
 */
using Common.ValueObjects;
using System;

namespace Common.FacturacionCommon
{
    public class ElementoFactura
    {
        public int idElementoFactura { get; set; }
        public long idElementoConsolidado { get; set; }
        public long idElemento { get; set; }
        public DateTime fechaElemento { get; set; }
        public TipoElemento tipoElemento { get; set; }
        public int esPrincipal { get; set; }
    }
}
