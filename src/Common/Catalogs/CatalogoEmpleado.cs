/*
 * Flat employee row with double pay amounts, contact strings and an EstatusEmpleado status, a
 * different enum from the EstatusEntidad used by the area and client types. Infonavit data appears
 * three ways, as the procesarInfonavit flag, the montoInfonavit amount and the infonavit text.
 */
using Common.ValueObjects;

namespace Common.Catalogs
{
    public class CatalogoEmpleado
    {
        public long idEmpleado { get; set; }
        public double sueldo { get; set; }
        public double ajuste { get; set; }
        public bool procesarInfonavit { get; set; }
        public double montoInfonavit { get; set; }
        public string codigo { get; set; }
        public string empleado { get; set; }
        public string telefono { get; set; }
        public string celular { get; set; }
        public string sucursal { get; set; }
        public long idPersona { get; set; }
        public string codigoNombreEmpleado { get; set; }
        public EstatusEmpleado estatus { get; set; }
        public string claveNacionalidad { get; set; }
        public string nacionalidad { get; set; }
        public string puesto { get; set; }
        public bool realizaEntregas { get; set; }
        public string infonavit { get; set; }
        public string filtro { get; set; }
    }
}
