/*
 * Records the review stage of a workshop order linked by idOrdenTaller. It holds the estimated
 * time as free text, the work to do, the assigned mechanic id, comments, and the parts used.
 */
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class OrdenTallerRevision
    {
        public int idOrdenTallerRevision { get; set; }
        public long idOrdenTaller { get; set; }
        public string tiempoEstimado { get; set; }
        public string trabajoRealizar { get; set; }
        public long mecanicoAsignado { get; set; }
        public string comentarios { get; set; }
        /// <summary>
        /// Stored independently of refacciones; the class does not check the flag against a null or
        /// empty list.
        /// </summary>
        public bool seUsaronRefacciones { get; set; }
        public List<RefaccionEnTaller> refacciones { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
