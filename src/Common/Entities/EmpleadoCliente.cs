namespace Common.Entities
{
    public class EmpleadoCliente
    {
        public long idCliente { get; set; }
        public long idEmpleado { get; set; }
    }
}
