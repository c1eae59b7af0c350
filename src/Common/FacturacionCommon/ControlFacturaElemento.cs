/*
 * Describes one element tied to an invoice control through idControlFactura, with its folio, date,
 * type, billing code, amount and an integer esPrincipal mark instead of a bool.
 */
using Common.ValueObjects;
using System;

namespace Common.FacturacionCommon
{
    public class ControlFacturaElemento
    {
        public int idControlFacturaElemento { get; set; }
        public long idControlFactura { get; set; }
        public long idElemento { get; set; }
        public string folio { get; set; }
        public DateTime fechaElemento { get; set; }
        public TipoElemento tipoElemento { get; set; }
        public string codigoFacturacion { get; set; }
        public int esPrincipal { get; set; }
        public double monto { get; set; }
    }
}
