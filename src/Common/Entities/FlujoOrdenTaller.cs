/*
 * The stage log of a workshop order, with the current EstatusOrdenTaller. Each stage (reported,
 * revision, in workshop, finished, delivered, cancelled) has its own comment, user, date and
 * machine.
 */
using System;
using Common.ValueObjects;

namespace Common.Entities
{
    public class FlujoOrdenTaller
    {
        public int idFlujoOrdenTaller { get; set; }
        public long idOrdenTaller { get; set; }
        public int consecutivo { get; set; }
        /// <summary>
        /// The current stage; the per-stage groups below are separate fields, not a list.
        /// </summary>
        public EstatusOrdenTaller estatus { get; set; }
        /// <summary>
        /// Every stage uses the same four fields. On a new object, unset stages keep null strings
        /// and DateTime.MinValue dates.
        /// </summary>
        public string comentarioReportado { get; set; }
        public string usuarioReportado { get; set; }
        public DateTime fechaReportado { get; set; }
        public string maquinaReportado { get; set; }
        public string comentarioRevision { get; set; }
        public string usuarioRevision { get; set; }
        public DateTime fechaRevision { get; set; }
        public string maquinaRevision { get; set; }
        public string comentarioEnTaller { get; set; }
        public string usuarioEnTaller { get; set; }
        public DateTime fechaEnTaller { get; set; }
        public string maquinaEnTaller { get; set; }
        public string comentarioFinalizado { get; set; }
        public string usuarioFinalizado { get; set; }
        public DateTime fechaFinalizado { get; set; }
        public string maquinaFinalizado { get; set; }
        public string comentarioEntregado { get; set; }
        public string usuarioEntregado { get; set; }
        public DateTime fechaEntregado { get; set; }
        public string maquinaEntregado { get; set; }
        /// <summary>
        /// Cancellation has its own group, so it does not overwrite the data of stages already
        /// recorded.
        /// </summary>
        public string comentarioCancelado { get; set; }
        public string usuarioCancelado { get; set; }
        public DateTime fechaCancelado { get; set; }
        public string maquinaCancelado { get; set; }
    }
}
