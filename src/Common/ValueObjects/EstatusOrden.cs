namespace Common.ValueObjects
{
    /// <summary>
    /// Only one order status is named: Cancelada, value 2.
    /// </summary>
    public enum EstatusOrden
    {
        Cancelada = 2
    }
}
