/*
 * Catalog entry holding a single tipoFactor string.
 */
namespace Common.FacturacionCommon
{
    public class CfdiTipoFactor
    {
        public string tipoFactor { get; set; }
    }
}
