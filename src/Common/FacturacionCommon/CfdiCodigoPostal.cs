/*
 * Data holder for a postal code with a colonia key and name. Here estatus is a plain int rather
 * than an enum, and CODIGO_MODELO is settable.
 */
namespace Common.FacturacionCommon
{
    public class CfdiCodigoPostal
    {
        public long idCodigoPostal { get; set; }
        public string codigoPostal { get; set; }
        public string descripcion { get; set; }
        public int estatus { get; set; }
        public string claveColonia { get; set; }
        public string nombreColonia { get; set; }
        public string CODIGO_MODELO { get; set; } = "41";
    }
}
