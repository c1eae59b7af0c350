using Common.ValueObjects;

namespace Common.Entities
{
    public class Empleado
    {
        public long idEmpleado { get; set; }
        public string codigo { get; set; }
        public double sueldo { get; set; }
        public double ajuste { get; set; }
        public Sucursal sucursal { get; set; }
        public EstatusEmpleado estatus { get; set; }
    }
}
