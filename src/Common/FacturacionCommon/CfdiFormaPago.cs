/*
 * Catalog pair of a formaPago string and its description.
 */
namespace Common.FacturacionCommon
{
    public class CfdiFormaPago
    {
        public string formaPago { get; set; }
        public string descripcion { get; set; }
    }
}
