/*
 * A join row pairing one employee id with one client id.
 */
namespace Common.Entities
{
    public class EmpleadoCliente
    {
        public int idEmpleadoCliente { get; set; }
        public long idCliente { get; set; }
        public long idEmpleado { get; set; }
    }
}
