/*
 * Catalog pair of a regimenFiscal string and its description.
 */
namespace Common.FacturacionCommon
{
    public class CfdiRegimen
    {
        public string regimenFiscal { get; set; }
        public string descripcion { get; set; }
    }
}
