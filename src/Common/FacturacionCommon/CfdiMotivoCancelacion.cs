/*
 * Catalog entry with an int id, a claveMotivo string and a description.
 */
namespace Common.FacturacionCommon
{
    public class CfdiMotivoCancelacion
    {
        public int idMotivoCancelacion { get; set; }
        public string claveMotivo { get; set; }
        public string descripcion { get; set; }
    }
}
