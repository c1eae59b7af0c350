namespace Common.FacturacionCommon
{
    public class CfdiImpuesto
    {
        public string claveImpuesto { get; set; }
    }
}
