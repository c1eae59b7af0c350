/*
 * Catalog entry with an int id, an unidad name and its clave.
 */
namespace Common.FacturacionCommon
{
    public class CfdiUnidad
    {
        public int idUnidad { get; set; }
        public string unidad { get; set; }
        public string clave { get; set; }
    }
}
