namespace Common.ValueObjects
{
    /// <summary>
    /// Activo and ACTIVO share value 1, so they compare equal.
    /// </summary>
    public enum EstatusEntidad
    {
        Inactivo = 0,
        Activo = 1,
        ACTIVO = 1
    }
}
