/*
 * Data holder for one Refaccion line in an order, made of ids, a quantity, and code and
 * description strings.
 */
namespace Common.Entities
{
    public class RefaccionEnTaller
    {
        public int idRefaccionEnTaller { get; set; }
        public long idOrdenTaller { get; set; }
        public long idRefaccion { get; set; }
        public double cantidad { get; set; }
        /// <summary>
        /// This is an int, not a bool, so values other than 0 and 1 can be stored.
        /// </summary>
        public int considerar { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
    }
}
