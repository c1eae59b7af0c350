/*
 * Holds a single string person-type value.
 */
namespace Common.Catalogs
{
    public class CatalogoTipoPersona
    {
        public string tipoPersona { get; set; }
    }
}
