namespace Common.ValueObjects
{
    /// <summary>
    /// Customer incident type: QUEJA 0, ADEUDO 1.
    /// </summary>
    public enum TipoIncidenciaCliente
    {
        QUEJA = 0,
        ADEUDO = 1
    }
}
