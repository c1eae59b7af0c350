/*
 * Catalog pair of a claveImpuesto string and its description.
 */
namespace Common.FacturacionCommon
{
    public class CfdiImpuesto
    {
        public string claveImpuesto { get; set; }
        public string descripcion { get; set; }
    }
}
