/*
 * Data holder for a message logged against a comprobante and a Remision by id, with serie, folio,
 * a code, the text, a date and the user.
 */
using System;

namespace Common.FacturacionCommon
{
    public class CfdiMensajes
    {
        public long idComprobante { get; set; }
        public long idRemision { get; set; }
        public string serie { get; set; }
        public string folio { get; set; }
        public string codigoMensaje { get; set; }
        public string mensaje { get; set; }
        public DateTime fecha { get; set; }
        public string usuario { get; set; }
    }
}
