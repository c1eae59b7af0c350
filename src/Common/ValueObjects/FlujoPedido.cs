namespace Common.ValueObjects
{
    public enum FlujoPedido
    {
    }
}
