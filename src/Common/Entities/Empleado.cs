/*
 * An employee with code, salary and adjustment, branch, status and Persona, phones, position,
 * category and area. It also holds social security number, hiring date, absence and housing-credit
 * amounts, nationality, personal key, attendant name, a deliveries flag and a client link.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class Empleado
    {
        /// <summary>
        /// A get-only constant fixed at "30".
        /// </summary>
        public string CODIGO_MODELO { get; } = "30";
        public long idEmpleado { get; set; }
        public string codigo { get; set; }
        public double sueldo { get; set; }
        public double ajuste { get; set; }
        public Sucursal sucursal { get; set; }
        public EstatusEmpleado estatus { get; set; }
        public Persona persona { get; set; }
        public string telefono { get; set; }
        public string celular { get; set; }
        public Puesto puesto { get; set; }
        public Categoria categoria { get; set; }
        public Area area { get; set; }
        public string seguroSocial { get; set; }
        public DateTime fechaIngreso { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        /// <summary>
        /// Two separate absence amounts, one for justified absences; this class computes neither.
        /// </summary>
        public double montoFalta { get; set; }
        public double montoFaltaJustificada { get; set; }
        public string nacionalidad { get; set; }
        /// <summary>
        /// The amount and the flag for whether it is processed are set independently.
        /// </summary>
        public double montoInfonavit { get; set; }
        public bool procesarInfonavit { get; set; }
        public string clavePersonal { get; set; }
        public string atiende { get; set; }
        public bool realizaEntregas { get; set; }
        /// <summary>
        /// Nothing here checks that this pairing's idEmpleado matches the employee's own
        /// idEmpleado.
        /// </summary>
        public EmpleadoCliente empleadoCliente { get; set; }
    }
}
