namespace Common.ValueObjects
{
    /// <summary>
    /// QR status: PENDIENTE 0, VALIDADO 1, OMITIDO 2.
    /// </summary>
    public enum EstatusQr
    {
        PENDIENTE = 0,
        VALIDADO = 1,
        OMITIDO = 2
    }
}
