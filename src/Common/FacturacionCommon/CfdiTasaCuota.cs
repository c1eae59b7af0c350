/*
 * Catalog entry whose valor is a string, with its impuesto and factor.
 */
namespace Common.FacturacionCommon
{
    public class CfdiTasaCuota
    {
        public string valor { get; set; }
        public string impuesto { get; set; }
        public string factor { get; set; }
    }
}
