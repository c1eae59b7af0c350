namespace Common.ValueObjects
{
    public enum EstatusOrden
    {
    }
}
