namespace Common.ValueObjects
{
    /// <summary>
    /// Financial movement origins: REMISION 2, AJUSTE 6; other values are unnamed.
    /// </summary>
    public enum OrigenMovimientoFinanciero
    {
        REMISION = 2,
        AJUSTE = 6
    }
}
