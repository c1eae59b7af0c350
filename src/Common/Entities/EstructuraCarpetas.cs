/*
 * A folder-template node with code, folder name, level, percentage, parent, consecutive and flags
 * for adding and modifying, plus audit fields.
 */
using System;

namespace Common.Entities
{
    public class EstructuraCarpetas
    {
        public int idEstructuraCarpetas { get; set; }
        public string codigo { get; set; }
        public string nombreCarpeta { get; set; }
        public int nivel { get; set; }
        /// <summary>
        /// A double; nothing here limits its range.
        /// </summary>
        public double porcentaje { get; set; }
        /// <summary>
        /// The parent is a string, not an id or object reference.
        /// </summary>
        public string padre { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public int consecutivo { get; set; }
        public bool permiteAgregar { get; set; }
        public bool permiteModificar { get; set; }
    }
}
