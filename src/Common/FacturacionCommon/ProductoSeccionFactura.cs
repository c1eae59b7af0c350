/*
 * One product line inside an invoice section, linked by idSeccionFactura and numeroSeccion. It
 * carries cantidad, precio, iva, total, codes and a promotion consecutive, plus
 * idIncidenciaCliente and idRemisionTicket back-links.
 */
namespace Common.FacturacionCommon
{
    public class ProductoSeccionFactura
    {
        public int idProductoSeccionFactura { get; set; }
        public long idSeccionFactura { get; set; }
        public long idProducto { get; set; }
        public double cantidad { get; set; }
        public double precio { get; set; }
        public double iva { get; set; }
        public double total { get; set; }
        public int numeroSeccion { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        public long productoReferencia { get; set; }
        public double cantidadVenta { get; set; }
        /// <summary>
        /// A string, not a bool; the class puts no limit on its values.
        /// </summary>
        public string considerar { get; set; }
        public int consecutivoPromocion { get; set; }
        public long idIncidenciaCliente { get; set; }
        public long idRemisionTicket { get; set; }
    }
}
