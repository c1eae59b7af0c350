/*
 * Pairs an employee id with a driver name string.
 */
namespace Common.Catalogs
{
    public class CatalogoChofer
    {
        public long idEmpleado { get; set; }
        public string chofer { get; set; }
    }
}
