/*
 * Empty class with no members.
 */
namespace Common.Entities
{
    public class Configuracion
    {
    }
}
