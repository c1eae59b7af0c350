namespace Common.ValueObjects
{
    /// <summary>
    /// Phone type: Fijo 0, Celular 1.
    /// </summary>
    public enum TipoTelefono
    {
        Fijo = 0,
        Celular = 1
    }
}
