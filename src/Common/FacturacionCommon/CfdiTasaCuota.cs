namespace Common.FacturacionCommon
{
    public class CfdiTasaCuota
    {
        public string valor { get; set; }
    }
}
