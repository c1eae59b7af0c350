namespace Common.ValueObjects
{
    public enum EstatusVentas
    {
    }
}
