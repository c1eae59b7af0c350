namespace Common.ValueObjects
{
    public enum EstatusVentas
    {
        ACTIVO = 1,
        ESPERA = 2
    }
}
