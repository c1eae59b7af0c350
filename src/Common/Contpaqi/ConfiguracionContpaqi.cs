/*
 * Settings for one CONTPAQi SDK connection: executable, company, report and receipt paths, login
 * fields, concept code, series and branch. SdkClave and passwordEmisor are plain string
 * properties, so anything that serializes or logs this object exposes them.
 */
namespace Common.Contpaqi
{
    public class ConfiguracionContpaqi
    {
        public int idConfiguracionContpaq { get; set; }
        public string SdkRutaEjecutables { get; set; }
        public string SdkSistema { get; set; }
        public string SdkUsuario { get; set; }
        public string SdkClave { get; set; }
        public string SdkRutaEmpresa { get; set; }
        public string SdkRutaReporte { get; set; }
        public string SdkRutaComprobantes { get; set; }
        public int sistemaOrigen { get; set; }
        public string codigoConcepto { get; set; }
        public string serie { get; set; }
        public string passwordEmisor { get; set; }
        public string maquina { get; set; }
        public long idSucursal { get; set; }
        public string tipo { get; set; }
        public string sistema { get; set; }
        public string url { get; set; }
        /// <summary>
        /// estatus is a bool here, not one of the status enums the other types use.
        /// </summary>
        public bool estatus { get; set; }
        public int idEmpresaContpaq { get; set; }
    }
}
