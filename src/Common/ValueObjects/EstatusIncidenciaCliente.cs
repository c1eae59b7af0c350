namespace Common.ValueObjects
{
    /// <summary>
    /// Customer incident status: pending 0, resolved 1.
    /// </summary>
    public enum EstatusIncidenciaCliente
    {
        PENDIENTE = 0,
        RESUELTA = 1
    }
}
