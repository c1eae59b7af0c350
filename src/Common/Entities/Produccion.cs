using System.Collections.Generic;
using Common.Views;

namespace Common.Entities
{
    public class Produccion
    {
        public long idProduccion { get; set; }
        public int consecutivo { get; set; }
        public ProductoVenta productoBase { get; set; }
        public List<ProductoProduccion> productos { get; set; }
    }
}
