namespace Common.ValueObjects
{
    /// <summary>
    /// Extra day status: cancelled 0, pending 1, paid 2.
    /// </summary>
    public enum EstatusDiaExtra
    {
        CANCELADO = 0,
        PENDIENTE = 1,
        PAGADO = 2
    }
}
