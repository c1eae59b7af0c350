/*
 * Records the delivery of one workshop order, linked by idOrdenTaller: who received it in
 * entregadoA, observations, and creation and modification audit fields.
 */
using System;

namespace Common.Entities
{
    public class OrdenTallerEntregado
    {
        public int idOrdenTallerEntregado { get; set; }
        public long idOrdenTaller { get; set; }
        public string entregadoA { get; set; }
        public string observaciones { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
