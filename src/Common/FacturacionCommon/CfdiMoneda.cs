/*
 * Pairs a moneda code string with its description.
 */
namespace Common.FacturacionCommon
{
    public class CfdiMoneda
    {
        public string moneda { get; set; }
        public string descripcion { get; set; }
    }
}
