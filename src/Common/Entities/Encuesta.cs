/*
 * Declares an empty class with no members, so its instances carry no data.
 */
namespace Common.Entities
{
    public class Encuesta
    {
    }
}
