namespace Common.ValueObjects
{
    /// <summary>
    /// Declares no members, so any value cast to it is unnamed.
    /// </summary>
    public enum TipoArchivo
    {
    }
}
