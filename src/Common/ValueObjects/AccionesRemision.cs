/*
 * Remission actions: Guardar is 0, ModificarViejas is 1.
 */
namespace Common.ValueObjects
{
    public enum AccionesRemision
    {
        Guardar = 0,
        ModificarViejas = 1
    }
}
