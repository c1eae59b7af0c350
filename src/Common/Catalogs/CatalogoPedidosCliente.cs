/*
 * Flat order row. Apart from idRemision, numeroCotizacion and consecutivo, every field is a
 * string, including total, monto, cantidad and both dates. Sorting, filtering by range or
 * arithmetic on those fields needs them parsed first, and a value that does not parse would then
 * fail.
 */
namespace Common.Catalogs
{
    public class CatalogoPedidosCliente
    {
        public long idRemision { get; set; }
        public string atiende { get; set; }
        public int numeroCotizacion { get; set; }
        public int consecutivo { get; set; }
        public string fechaCreacion { get; set; }
        public string fechaEntrega { get; set; }
        public string cliente { get; set; }
        public string telefono { get; set; }
        public string total { get; set; }
        public string tipo { get; set; }
        public string estatus { get; set; }
        public string segmento { get; set; }
        public string direccion { get; set; }
        public string esExpress { get; set; }
        public string filtro { get; set; }
        public string canal { get; set; }
        public string zona { get; set; }
        public string cantidad { get; set; }
        public string monto { get; set; }
        public string codigoInterno { get; set; }
        public string producto { get; set; }
    }
}
