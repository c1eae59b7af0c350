namespace Common.ValueObjects
{
    /// <summary>
    /// Movement mode: Migrar 0, Descargar 1.
    /// </summary>
    public enum ModoMovimiento
    {
        Migrar = 0,
        Descargar = 1,
    }
}
