/*
 * Records a request to cancel an element: the person notified, the Elemento and its idElemento,
 * consecutive, branch, motivo, an EstatusSolicitudCancelacion status and audit fields.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class SolicitudCancelacion
    {
        public int idSolicitudCancelacion { get; set; }
        public string personaAvisada { get; set; }
        public Elemento elemento { get; set; }
        /// <summary>
        /// Kept next to elemento; assigning one does not set the other.
        /// </summary>
        public long idElemento { get; set; }
        public int consecutivo { get; set; }
        public Sucursal sucursal { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        public string motivo { get; set; }
        public EstatusSolicitudCancelacion estatus { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
