namespace Common.ValueObjects
{
    /// <summary>
    /// Financial movement type: Abono 0, Cargo 1.
    /// </summary>
    public enum TipoMovimientoFinanciero
    {
        Abono = 0,
        Cargo = 1,
    }
}
