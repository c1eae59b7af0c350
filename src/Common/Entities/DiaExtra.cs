/*
 * Holds one extra-day entry for an empleado: the date, amount, branch, status and the payroll date
 * it is charged to, plus creation, modification and corte users.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class DiaExtra
    {
        public string CODIGO_MODELO { get; } = "29";
        public long idDiaExtra { get; set; }
        public Empleado empleado { get; set; }
        /// <summary>
        /// empleadoStr and fechaNominaStr are separate strings; nothing here keeps them in step
        /// with empleado or fechaNomina.
        /// </summary>
        public string empleadoStr { get; set; }
        public DateTime fechaDiaExtra { get; set; }
        /// <summary>
        /// Declared long, so it holds whole amounts only, unlike the double amounts used by the
        /// other entities here.
        /// </summary>
        public long monto { get; set; }
        public Sucursal sucursal { get; set; }
        public string comentarios { get; set; }
        public EstatusDiaExtra estatus { get; set; }
        public DateTime fechaNomina { get; set; }
        public string fechaNominaStr { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public string usuarioCorte { get; set; }
    }
}
