/*
 * Data holder for one UniformeTraspaso line, with ids, quantity, price and amount fields,
 * descriptive text, a reference product id, a page group and a weight.
 */
namespace Common.Entities
{
    public class UniformeTraspaso
    {
        public int idUniformeTraspaso { get; set; }
        public long idTraspasoUniforme { get; set; }
        public long idUniforme { get; set; }
        public double cantidad { get; set; }
        public double precio { get; set; }
        /// <summary>
        /// importe, iva, subtotal, descuento and total are each stored on their own; nothing in the
        /// class computes or checks one from the others.
        /// </summary>
        public double importe { get; set; }
        public double iva { get; set; }
        public double subtotal { get; set; }
        public double descuento { get; set; }
        public double total { get; set; }
        public long idSucursal { get; set; }
        public string descripcion { get; set; }
        public string codigoInterno { get; set; }
        public long productoReferencia { get; set; }
        public int agrupadorPagina { get; set; }
        public double cantidadVenta { get; set; }
        public double peso { get; set; }
    }
}
