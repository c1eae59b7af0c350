/*
 * One line of a Produccion: the ProductoVenta, requested and produced quantities and comments.
 */
using Common.Views;

namespace Common.Entities
{
    public class ProductoProduccion
    {
        public int idProductoProduccion { get; set; }
        public long idProduccion { get; set; }
        public ProductoVenta producto { get; set; }
        public double cantidadSolicitada { get; set; }
        public double cantidadProducida { get; set; }
        public string comentarios { get; set; }
    }
}
