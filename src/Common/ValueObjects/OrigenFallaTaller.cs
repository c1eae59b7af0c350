namespace Common.ValueObjects
{
    /// <summary>
    /// Workshop fault origin: Reporte 0, Taller 1.
    /// </summary>
    public enum OrigenFallaTaller
    {
        Reporte = 0,
        Taller = 1,
    }
}
