/*
 * Catalog pair of an usoCfdi string and its description.
 */
namespace Common.FacturacionCommon
{
    public class CfdiUso
    {
        public string usoCfdi { get; set; }
        public string descripcion { get; set; }
    }
}
