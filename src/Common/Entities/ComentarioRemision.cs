/*
 * Numbered comment on a remission, tied to an Elemento, with flags for QR-code content and
 * shipment.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class ComentarioRemision
    {
        public int consecutivo { get; set; }
        public int idComentarioRemision { get; set; }
        public long idRemision { get; set; }
        public string comentarios { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public Elemento elemento { get; set; }
        public bool esCodigoQR { get; set; }
        public bool tieneEnvio { get; set; }
    }
}
