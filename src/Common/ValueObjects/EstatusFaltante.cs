namespace Common.ValueObjects
{
    /// <summary>
    /// Shortage status: created 0, attended 1, cancelled 2.
    /// </summary>
    public enum EstatusFaltante
    {
        Creado = 0,
        Atendido = 1,
        Cancelado = 2,
    }
}
