namespace Common.ValueObjects
{
    /// <summary>
    /// Transfer type with a single member, REGRESO, valued 1.
    /// </summary>
    public enum TipoTraspaso
    {
        REGRESO = 1
    }
}
