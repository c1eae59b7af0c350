/*
 * Catalog pair of a tipoDeComprobante string and its description.
 */
namespace Common.FacturacionCommon
{
    public class CfdiTipoComprobante
    {
        public string tipoDeComprobante { get; set; }
        public string descripcion { get; set; }
    }
}
