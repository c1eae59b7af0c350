/*
 * Links one truck to one spare part by their ids, with an int quantity and display strings.
 */
namespace Common.Entities
{
    public class CamionRefaccion
    {
        public int idCamionRefaccion { get; set; }
        public long idCamion { get; set; }
        public long idRefaccion { get; set; }
        public string codigo { get; set; }
        public string refaccion { get; set; }
        public int cantidad { get; set; }
        public string descripcion { get; set; }
        public string filtro { get; set; }
    }
}
