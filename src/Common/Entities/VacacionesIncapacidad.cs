/*
 * Data holder for a VacacionesIncapacidad record, with no behavior. It carries an Empleado, a
 * concept, request, payment, start, end and return dates, an amount, a mode, a Sucursal, status
 * and audit fields.
 */
using System;
using Common.ValueObjects;

namespace Common.Entities
{
    public class VacacionesIncapacidad
    {
        public string CODIGO_MODELO { get; } = "24";

        public long idVacacionesIncapacidad { get; set; }
        public Empleado empleado { get; set; }
        /// <summary>
        /// A string beside the empleado object; the two are set independently.
        /// </summary>
        public string empleadoStr { get; set; }
        public string codigoConcepto { get; set; }
        public string concepto { get; set; }
        public DateTime fechaSolicitud { get; set; }
        public DateTime fechaPago { get; set; }
        public DateTime fechaInicio { get; set; }
        public DateTime fechaFin { get; set; }
        public double monto { get; set; }
        public ModoVacacionesIncapacidad modo { get; set; }
        public Sucursal sucursal { get; set; }
        public string autoriza { get; set; }
        public string comentarios { get; set; }
        public EstatusVacacionesIncapacidades estatus { get; set; }
        /// <summary>
        /// Defaults to false. It is a flag carried with the data, and nothing in this class acts on
        /// it.
        /// </summary>
        public bool soloActualizarEstatus { get; set; }
        public DateTime fechaReincorporacion { get; set; }
        /// <summary>
        /// A string beside the DateTime field; nothing here formats one from the other.
        /// </summary>
        public string fechaReincorporacionStr { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
    }
}
