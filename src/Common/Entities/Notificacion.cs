/*
 * Holds a message from one Sucursal to another, with a type, a status and its comment, a
 * consecutive number, a validity window from inicioVigencia to finVigencia, and audit fields.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class Notificacion
    {
        /// <summary>
        /// Get-only and initialized, so the value is fixed per instance.
        /// </summary>
        public string CODIGO_MODELO { get; } = "33";
        public long idNotificacion { get; set; }
        public TipoNotificacion tipo { get; set; }
        public string mensaje { get; set; }
        public Sucursal sucursalOrigen { get; set; }
        public Sucursal sucursalDestino { get; set; }
        public EstatusNotificacion estatus { get; set; }
        public string comentarioEstatus { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        /// <summary>
        /// The class does not check that inicioVigencia comes before finVigencia.
        /// </summary>
        public DateTime inicioVigencia { get; set; }
        public DateTime finVigencia { get; set; }
        public int consecutivo { get; set; }
    }
}
