namespace Common.ValueObjects
{
    public enum EstatusProductoOrden
    {
        Completo = 1,
        Sustituido = 2
    }
}
