/*
 * A product count with the movements' total and the document's total.
 */
namespace Common.Objetos
{
    public class ValidacionFacturaMontosDTO
    {
        public int cuantosProductos { get; set; }
        public double totalMovimientos { get; set; }
        public double totalDocumento { get; set; }
    }
}
