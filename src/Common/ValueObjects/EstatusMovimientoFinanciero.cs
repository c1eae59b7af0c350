namespace Common.ValueObjects
{
    /// <summary>
    /// Financial movement status starting at 1; zero has no name.
    /// </summary>
    public enum EstatusMovimientoFinanciero
    {
        ACTIVO = 1,
        CANCELADO = 2,
        APLICADO = 3
    }
}
