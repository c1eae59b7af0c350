/*
 * Records the closing stage of a workshop order linked by idOrdenTaller: repair type, hours of
 * work, observations, assigned mechanic, total amount and audit fields.
 */
using System;
using Common.ValueObjects;

namespace Common.Entities
{
    public class OrdenTallerFinalizado
    {
        public int idOrdenTallerFinalizado { get; set; }
        public long idOrdenTaller { get; set; }
        public TipoReparacion tipoReparacion { get; set; }
        public double horasTrabajo { get; set; }
        public string observaciones { get; set; }
        /// <summary>
        /// A bare long id rather than an Empleado reference, so no employee object travels with it.
        /// </summary>
        public long mecanicoAsignado { get; set; }
        public double montoTotal { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
