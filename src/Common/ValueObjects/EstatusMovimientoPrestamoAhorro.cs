namespace Common.ValueObjects
{
    /// <summary>
    /// Cobrado and aplicado share 2, and both cancel spellings share 3; 1 is unnamed.
    /// </summary>
    public enum EstatusMovimientoPrestamoAhorro
    {
        Pendiente = 0,
        Cobrado = 2,
        aplicado = 2,
        Cancelado = 3,
        cancelado = 3,
    }
}
