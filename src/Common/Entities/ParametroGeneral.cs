/*
 * A coded general setting with a description and a bool estatus rather than an enum.
 */
namespace Common.Entities
{
    public class ParametroGeneral
    {
        public int id { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public bool estatus { get; set; }
    }
}
