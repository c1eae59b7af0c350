/*
 * A per-branch setting: code, description and value for one Sucursal.
 */
namespace Common.Entities
{
    public class ConfiguracionSucursal
    {
        public int idConfiguracionSucursal { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        /// <summary>
        /// The value is always a string, whatever the setting means, so callers convert it.
        /// </summary>
        public string valor { get; set; }
        public Sucursal sucursal { get; set; }
    }
}
