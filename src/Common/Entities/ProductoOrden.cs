/*
 * One line of an Orden: product and branch ids, requested and filled quantities, current and order
 * purchase prices, status, reference, descriptions, page grouping, counter, sale price and weight.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class ProductoOrden
    {
        public int idProductoOrden { get; set; }
        public long idOrden { get; set; }
        public long idProducto { get; set; }
        /// <summary>
        /// cantidadSolicitada and cantidadSurtida are separate; nothing limits the filled amount to
        /// the requested one.
        /// </summary>
        public double cantidadSolicitada { get; set; }
        public double cantidadSurtida { get; set; }
        /// <summary>
        /// precioCompraActual and precioCompraOrden are kept side by side so the order price can
        /// differ from the current one.
        /// </summary>
        public double precioCompraActual { get; set; }
        public double precioCompraOrden { get; set; }
        public long idSucursal { get; set; }
        public EstatusProductoOrden estatusProducto { get; set; }
        public long productoReferencia { get; set; }
        public string descripcionAlternativa { get; set; }
        public string descripcion { get; set; }
        public string codigoInterno { get; set; }
        public int agrupadorPagina { get; set; }
        public double cantidadVenta { get; set; }
        public int contador { get; set; }
        public double precioVenta { get; set; }
        public double peso { get; set; }
    }
}
