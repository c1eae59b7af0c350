namespace Common.ValueObjects
{
    /// <summary>
    /// NO_ESTA_EN_ORDEN and T are both 3 and compare equal.
    /// </summary>
    public enum EstatusProductoOrden
    {
        Completo = 1,
        Sustituido = 2,
        NO_ESTA_EN_ORDEN = 3,
        T = 3
    }
}
