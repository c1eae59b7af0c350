namespace Common.Entities
{
    /// <summary>
    /// One product line of a remision or shipment, with quantities, price breakdown, descriptions,
    /// page grouping and promotion and incident links.
    /// </summary>
    public class ProductoRemision
    {
        public int idProductoRemision { get; set; }
        public long idRemisionEnvio { get; set; }
        public long idProducto { get; set; }
        public double cantidad { get; set; }
        /// <summary>
        /// cantidad, cantidadEnviar and cantidadOriginal are three separate quantities; none is
        /// derived from the others here.
        /// </summary>
        public double cantidadEnviar { get; set; }
        public double precio { get; set; }
        /// <summary>
        /// importe, iva, subtotal, descuento and total are stored as given; the class does not add
        /// them up.
        /// </summary>
        public double importe { get; set; }
        public double iva { get; set; }
        public double subtotal { get; set; }
        public double descuento { get; set; }
        public double total { get; set; }
        public long idSucursal { get; set; }
        public string descripcion { get; set; }
        public string descripcionAlternativa { get; set; }
        public string codigoInterno { get; set; }
        public long productoReferencia { get; set; }
        public int agrupadorPagina { get; set; }
        public double cantidadVenta { get; set; }
        public bool atipica { get; set; }
        public int consecutivoPromocion { get; set; }
        public long idIncidenciaCliente { get; set; }
        public double precioCompra { get; set; }
        /// <summary>
        /// A double held apart from precio; nothing in the class copies one into the other.
        /// </summary>
        public double tmpPrecioVenta { get; set; }
        public double peso { get; set; }
        public long idProductoPromocion { get; set; }
        public double cantidadOriginal { get; set; }
    }
}
