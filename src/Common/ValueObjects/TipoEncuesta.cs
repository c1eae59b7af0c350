namespace Common.ValueObjects
{
    /// <summary>
    /// Survey type: cancelacion 1, devolucion 2.
    /// </summary>
    public enum TipoEncuesta
    {
        cancelacion = 1,
        devolucion = 2
    }
}
