/*
 * One part used in a service linked by idServicioCamion, with part id, cantidad, code and
 * description.
 */
namespace Common.Entities
{
    public class RefaccionServicio
    {
        public int idRefaccionServicio { get; set; }
        public long idServicioCamion { get; set; }
        public long idRefaccion { get; set; }
        public double cantidad { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
    }
}
