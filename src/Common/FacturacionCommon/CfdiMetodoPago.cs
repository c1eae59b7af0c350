/*
 * Catalog pair of a metodoPago string and its description.
 */
namespace Common.FacturacionCommon
{
    public class CfdiMetodoPago
    {
        public string metodoPago { get; set; }
        public string descripcion { get; set; }
    }
}
