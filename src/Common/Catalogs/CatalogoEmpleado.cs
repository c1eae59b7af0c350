namespace Common.Catalogs
{
    public class CatalogoEmpleado
    {
        public long idEmpleado { get; set; }
        public double sueldo { get; set; }
        public double ajuste { get; set; }
        public bool procesarInfonavit { get; set; }
        public double montoInfonavit { get; set; }
    }
}
