namespace Common.ValueObjects
{
    /// <summary>
    /// Savings status with a single member, Activo, valued 1.
    /// </summary>
    public enum EstatusAhorro
    {
        Activo = 1,
    }
}
