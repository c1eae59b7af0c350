namespace Common.ValueObjects
{
    /// <summary>
    /// VENTA is 1 and DEVOLUCION is 2; zero has no name.
    /// </summary>
    public enum ElementoDevolucion
    {
        VENTA = 1,
        DEVOLUCION = 2,
    }
}
