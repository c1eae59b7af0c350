namespace Common.ValueObjects
{
    /// <summary>
    /// Se guarda como entero en la tabla proveedor (-1 = sin asignar)
    /// </summary>
    public enum FormaPagoProveedor
    {
    }
}
