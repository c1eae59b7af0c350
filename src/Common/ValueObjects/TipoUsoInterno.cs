namespace Common.ValueObjects
{
    /// <summary>
    /// Internal use type with a single member, Interno, valued 0.
    /// </summary>
    public enum TipoUsoInterno
    {
        Interno = 0,
    }
}
