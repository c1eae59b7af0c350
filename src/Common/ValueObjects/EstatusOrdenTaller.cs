namespace Common.ValueObjects
{
    /// <summary>
    /// Workshop order status from Reportado 0 to FinalizadoSinReparaciones 6, with Cancelado at 5.
    /// </summary>
    public enum EstatusOrdenTaller
    {
        Reportado = 0,
        Revisado = 1,
        EnTaller = 2,
        Finalizado = 3,
        Entregado = 4,
        Cancelado = 5,
        FinalizadoSinReparaciones = 6,
    }
}
