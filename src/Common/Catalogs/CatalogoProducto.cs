/*
 * Product row with double prices, stock and weight. Its flags tienePromo, esPaquete and
 * tieneComentarios are strings, not bools, and fechaModificacion is text.
 */
namespace Common.Catalogs
{
    public class CatalogoProducto
    {
        public long idProducto { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        public string descripcion2 { get; set; }
        public double precioVenta { get; set; }
        public double precioCompra { get; set; }
        public double existencia { get; set; }
        public string zona { get; set; }
        public string tienePromo { get; set; }
        public string esPaquete { get; set; }
        public string tieneComentarios { get; set; }
        public string fechaModificacion { get; set; }
        public double peso { get; set; }
    }
}
