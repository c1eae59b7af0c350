using Common.Views;

namespace Common.Entities
{
    public class ProductoProduccion
    {
        public ProductoVenta producto { get; set; }
        public double cantidadProducida { get; set; }
    }
}
