/*
 * Records the in-shop stage of one workshop order, linked by idOrdenTaller, with observations,
 * lists of FallaGeneralTaller and RefaccionEnTaller, and audit fields.
 */
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class OrdenTallerEnTaller
    {
        public int idOrdenTallerEnTaller { get; set; }
        public long idOrdenTaller { get; set; }
        public string observaciones { get; set; }
        /// <summary>
        /// Both lists start as null, not empty, and must be assigned before items are added.
        /// </summary>
        public List<FallaGeneralTaller> fallas { get; set; }
        public List<RefaccionEnTaller> refacciones { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
