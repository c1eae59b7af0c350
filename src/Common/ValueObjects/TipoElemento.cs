namespace Common.ValueObjects
{
    /// <summary>
    /// Element type from 1 to 3, with Ninguno being 3 rather than 0.
    /// </summary>
    public enum TipoElemento
    {
        Remision = 1,
        GenericaMostrador = 2,
        Ninguno = 3
    }
}
