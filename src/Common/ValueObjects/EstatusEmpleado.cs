namespace Common.ValueObjects
{
    /// <summary>
    /// Employee status: Inactivo 0, Activo 1.
    /// </summary>
    public enum EstatusEmpleado
    {
        Inactivo = 0,
        Activo = 1,
    }
}
