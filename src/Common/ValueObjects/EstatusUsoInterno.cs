namespace Common.ValueObjects
{
    /// <summary>
    /// Internal use status: CANCELADO 2, DEVOLUCION 3; 0 and 1 are unnamed.
    /// </summary>
    public enum EstatusUsoInterno
    {
        CANCELADO = 2,
        DEVOLUCION = 3,
    }
}
