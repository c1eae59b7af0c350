/*
 * Declares an enum with no named members, reachable only through integer casts.
 */
namespace Common.ValueObjects
{
    public enum TipoReparacion
    {
    }
}
