namespace Common.ValueObjects
{
    /// <summary>
    /// Only one settlement payment status is named: Pendiente, value 0.
    /// </summary>
    public enum EstatusPagoLiquidacion
    {
        Pendiente = 0
    }
}
