/*
 * Catalog pair of a claveExportacion string and its description.
 */
namespace Common.FacturacionCommon
{
    public class CfdiExportacion
    {
        public string claveExportacion { get; set; }
        public string descripcion { get; set; }
    }
}
