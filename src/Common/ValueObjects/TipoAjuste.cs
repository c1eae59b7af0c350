namespace Common.ValueObjects
{
    /// <summary>
    /// Adjustment direction: NINGUNO 0, ENTRADA 1, SALIDA 2.
    /// </summary>
    public enum TipoAjuste
    {
        NINGUNO = 0,
        ENTRADA = 1,
        SALIDA = 2
    }
}
