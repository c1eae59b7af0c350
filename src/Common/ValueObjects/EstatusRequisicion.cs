namespace Common.ValueObjects
{
    /// <summary>
    /// Requisition status: Pendiente 0, Cancelada 2; value 1 is unnamed.
    /// </summary>
    public enum EstatusRequisicion
    {
        Pendiente = 0,
        Cancelada = 2
    }
}
