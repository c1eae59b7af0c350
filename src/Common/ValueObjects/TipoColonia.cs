namespace Common.ValueObjects
{
    /// <summary>
    /// Colony kind: Colonia 0, Localidad 1.
    /// </summary>
    public enum TipoColonia
    {
        Colonia = 0,
        Localidad = 1
    }
}
