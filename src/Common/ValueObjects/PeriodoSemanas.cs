namespace Common.ValueObjects
{
    /// <summary>
    /// Week period with a single member, UNA, valued 1.
    /// </summary>
    public enum PeriodoSemanas
    {
        UNA = 1,
    }
}
