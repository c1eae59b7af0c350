namespace Common.ValueObjects
{
    /// <summary>
    /// Notification type: Aviso 1, Cancelacion 2.
    /// </summary>
    public enum TipoNotificacion
    {
        Aviso = 1,
        Cancelacion = 2
    }
}
