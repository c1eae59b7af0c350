/*
 * Mail server settings keyed by codigo: host, port, username, password and sender address.
 */
namespace Common.Entities
{
    public class ConfiguracionCorreo
    {
        public int idConfiguracionCorreo { get; set; }
        public string codigo { get; set; }
        public string host { get; set; }
        /// <summary>
        /// The port is an int; nothing here checks its range.
        /// </summary>
        public int port { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string from { get; set; }
    }
}
