namespace Common.ValueObjects
{
    /// <summary>
    /// Cancellation request status: Pendiente 0, Atendida 1.
    /// </summary>
    public enum EstatusSolicitudCancelacion
    {
        Pendiente = 0,
        Atendida = 1
    }
}
