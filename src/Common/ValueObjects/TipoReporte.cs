namespace Common.ValueObjects
{
    /// <summary>
    /// Tipo del reporte de la agenda de conteo: Lineal todos los productos de la ubicación; Semanal, Mensual y Anual los de clasificación A, B y C
    /// </summary>
    public enum TipoReporte
    {
        Lineal,
        Semanal,
        Mensual,
        Anual
    }
}
