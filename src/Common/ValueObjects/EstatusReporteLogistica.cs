namespace Common.ValueObjects
{
    /// <summary>
    /// Logistics report status: Reportado 0, Asignado 1, Omitido 2.
    /// </summary>
    public enum EstatusReporteLogistica
    {
        Reportado = 0,
        Asignado = 1,
        Omitido = 2,
    }
}
