/*
 * One component of a package linked by idPaquete: the idProduct, its codigo and description, and
 * the cantidad included.
 */
namespace Common.Entities
{
    public class ProductoPaquete
    {
        public int idProductoPaquete { get; set; }
        public long idPaquete { get; set; }
        public long idProducto { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public double cantidad { get; set; }
    }
}
