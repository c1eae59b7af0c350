namespace Common.ValueObjects
{
    public enum EstatusVentas
    {
        ACTIVO = 1,
        ESPERA = 2,
        CANCELADA = 4
    }
}
