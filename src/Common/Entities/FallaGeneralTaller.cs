/*
 * A workshop fault catalog entry with code, description, comments, OrigenFallaTaller origin,
 * parent fault, status and audit fields.
 */
using System;
using Common.ValueObjects;

namespace Common.Entities
{
    public class FallaGeneralTaller
    {
        public int idFallaGeneralTaller { get; set; }
        public string codigoFalla { get; set; }
        public string descripcion { get; set; }
        public string comentarios { get; set; }
        public OrigenFallaTaller origen { get; set; }
        /// <summary>
        /// The parent fault is a string, not an id or object reference.
        /// </summary>
        public string fallaPadre { get; set; }
        public EstatusEntidad estatus { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
