namespace Common.ValueObjects
{
    /// <summary>
    /// Notification status: Pendiente 0, Atendida 1.
    /// </summary>
    public enum EstatusNotificacion
    {
        Pendiente = 0,
        Atendida = 1
    }
}
