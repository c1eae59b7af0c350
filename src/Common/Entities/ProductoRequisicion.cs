/*
 * One line of a requisition linked by idRequisicion, with precio, cantidadOrigen,
 * cantidadRequisicion, branch, renglon position, code and description.
 */
namespace Common.Entities
{
    public class ProductoRequisicion
    {
        public int idProductoRequisicion { get; set; }
        public long idRequisicion { get; set; }
        public long idProducto { get; set; }
        public double precio { get; set; }
        public double cantidadOrigen { get; set; }
        /// <summary>
        /// Not bounded by cantidadOrigen in this class.
        /// </summary>
        public double cantidadRequisicion { get; set; }
        public long idSucursal { get; set; }
        public int renglon { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
    }
}
