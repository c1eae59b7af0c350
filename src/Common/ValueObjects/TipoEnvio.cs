namespace Common.ValueObjects
{
    /// <summary>
    /// Shipment type from NODEFINIDO at -1; Recibido (1) is declared after COBRO (2).
    /// </summary>
    public enum TipoEnvio
    {
        NODEFINIDO = -1,
        FRENTE = 0,
        COBRO = 2,
        Recibido = 1
    }
}
