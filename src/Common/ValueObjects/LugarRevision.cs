namespace Common.ValueObjects
{
    /// <summary>
    /// Review place: Sucursal 0, Ruta 1.
    /// </summary>
    public enum LugarRevision
    {
        Sucursal = 0,
        Ruta = 1,
    }
}
