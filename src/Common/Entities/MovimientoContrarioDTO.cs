/*
 * Data carrier for a reverse inventory movement: product and referenced product ids, branch,
 * adjustment type and quantities, catalog movement id and the origin record (origen, idOrigen,
 * consecutivo).
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class MovimientoContrarioDTO
    {
        public long idProducto { get; set; }
        /// <summary>
        /// A long stored next to idProducto; the class does not relate the two values.
        /// </summary>
        public long productoReferenciado { get; set; }
        public long idSucursal { get; set; }
        public TipoAjuste tipo { get; set; }
        public double cantidad { get; set; }
        public double cantidadVenta { get; set; }
        public string descripcion { get; set; }
        public int idCatalogoMovimiento { get; set; }
        public OrigenAjuste origen { get; set; }
        public long idOrigen { get; set; }
        public int consecutivo { get; set; }
    }
}
