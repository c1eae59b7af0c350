namespace Common.ValueObjects
{
    /// <summary>
    /// Leave mode: Vacaciones 0, Incapacidad 1.
    /// </summary>
    public enum ModoVacacionesIncapacidad
    {
        Vacaciones = 0,
        Incapacidad = 1,
    }
}
