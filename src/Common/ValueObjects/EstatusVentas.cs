namespace Common.ValueObjects
{
    public enum EstatusVentas
    {
        Guardado = 0,
        ACTIVO = 1,
        ESPERA = 2,
        CANCELADA = 4,
        Cancelado = 4,
        CANCELADO = 4,
        PagoCancelado = 7
    }
}
