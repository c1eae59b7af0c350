namespace Common.ValueObjects
{
    /// <summary>
    /// Workshop order type: Reparacion 0, RevisionRapida 1.
    /// </summary>
    public enum TipoOrdenTaller
    {
        Reparacion = 0,
        RevisionRapida = 1,
    }
}
