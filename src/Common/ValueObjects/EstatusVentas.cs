namespace Common.ValueObjects
{
    /// <summary>
    /// Sales status where names share values: Guardado and Generada are 0, ACTIVO and VIGENTE are
    /// 1, and four cancel spellings are 4.
    /// </summary>
    public enum EstatusVentas
    {
        Guardado = 0,
        Generada = 0,
        ACTIVO = 1,
        ESPERA = 2,
        Pagada = 3,
        CANCELADA = 4,
        Cancelado = 4,
        CANCELADO = 4,
        Cancelada = 4,
        Cotizada = 5,
        PagadaCobranza = 6,
        PagoCancelado = 7,
        VIGENTE = 1
    }
}
