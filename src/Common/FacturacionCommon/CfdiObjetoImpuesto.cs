/*
 * Catalog pair of an objetoImpuesto string and its description.
 */
namespace Common.FacturacionCommon
{
    public class CfdiObjetoImpuesto
    {
        public string objetoImpuesto { get; set; }
        public string descripcion { get; set; }
    }
}
