/*
 * One rented product line: product id, quantity, price breakdown (importe, iva, subtotal,
 * descuento, total), codes, description and an incident link. None of the amounts is computed
 * here.
 */
namespace Common.Entities
{
    public class ProductoRenta
    {
        public int idProductoRenta { get; set; }
        public long idProducto { get; set; }
        public double cantidad { get; set; }
        public double precio { get; set; }
        public double importe { get; set; }
        public double iva { get; set; }
        public double subtotal { get; set; }
        public double descuento { get; set; }
        public double total { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        public long idIncidenciaCliente { get; set; }
    }
}
