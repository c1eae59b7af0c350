namespace Common.ValueObjects
{
    /// <summary>
    /// Loan discount type with a single member, Semanal, valued 0.
    /// </summary>
    public enum TipoDescuentoPrestamo
    {
        Semanal = 0,
    }
}
