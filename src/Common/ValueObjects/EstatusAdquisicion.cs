namespace Common.ValueObjects
{
    /// <summary>
    /// Acquisition status: CANCELADO 0, ACTIVO 1.
    /// </summary>
    public enum EstatusAdquisicion
    {
        CANCELADO = 0,
        ACTIVO = 1
    }
}
