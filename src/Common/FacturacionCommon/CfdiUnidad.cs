namespace Common.FacturacionCommon
{
    public class CfdiUnidad
    {
        public int idUnidad { get; set; }
    }
}
