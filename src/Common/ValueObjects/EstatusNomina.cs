namespace Common.ValueObjects
{
    /// <summary>
    /// Payroll status: Preparada 0, cerrada 1.
    /// </summary>
    public enum EstatusNomina
    {
        Preparada = 0,
        cerrada = 1,
    }
}
