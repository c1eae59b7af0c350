namespace Common.ValueObjects
{
    /// <summary>
    /// Priorities 0, 3 and 4; values 1 and 2 are unnamed.
    /// </summary>
    public enum Prioridad
    {
        PRIORIDAD_0 = 0,
        PRIORIDAD_3 = 3,
        PRIORIDAD_4 = 4
    }
}
