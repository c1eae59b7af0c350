/*
 * Declares no members, so any value cast to it is unnamed.
 */
namespace Common.ValueObjects
{
    public enum ClasificacionRevisionRapida
    {
    }
}
