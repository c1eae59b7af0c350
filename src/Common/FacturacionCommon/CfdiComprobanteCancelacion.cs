/*
 * Data holder for a comprobante cancellation by id, with a CfdiMotivoCancelacion, comments, the
 * user and a date that starts at DateTime.MinValue.
 */
using System;

namespace Common.FacturacionCommon
{
    public class CfdiComprobanteCancelacion
    {
        public int idComprobanteCancelacion { get; set; }
        public long idComprobante { get; set; }
        public CfdiMotivoCancelacion motivoCancelacion { get; set; }
        public string comentariosCancelacion { get; set; }
        public string usuarioCancelacion { get; set; }
        public DateTime fechaCancelacion { get; set; }
    }
}
