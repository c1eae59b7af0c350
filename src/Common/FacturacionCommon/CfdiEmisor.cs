/*
 * Data holder for a CfdiEmisor tied to a Sucursal id. It carries rfc, nombre, regimen, version,
 * monedaDefault, two lugarExpedicion fields, serie, three path strings, clavePrivada, apiKey,
 * urlServicio and audit fields. Everything except the ids and dates is a plain string.
 */
namespace Common.FacturacionCommon
{
    public class CfdiEmisor
    {
        public int idEmisor { get; set; }
        public long idSucursal { get; set; }
        public string rfc { get; set; }
        public string nombre { get; set; }
        public string regimen { get; set; }
        public string version { get; set; }
        public string monedaDefault { get; set; }
        public string lugarExpedicionCp { get; set; }
        public string lugarExpedicion { get; set; }
        public string serie { get; set; }
        public string rutaComprobantes { get; set; }
        public string rutaCsdCer { get; set; }
        public string rutaCsdKey { get; set; }
        public string clavePrivada { get; set; }
        public string apiKey { get; set; }
        public string urlServicio { get; set; }
        public string usuarioCreacion { get; set; }
        /// <summary>
        /// Written as System.DateTime because this file has no using System directive.
        /// </summary>
        public System.DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public System.DateTime fechaModificacion { get; set; }
    }
}
