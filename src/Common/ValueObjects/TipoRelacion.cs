namespace Common.ValueObjects
{
    /// <summary>
    /// Relación de un usuario con un área (meta_area.tipoRelacion)
    /// </summary>
    public enum TipoRelacion
    {
        Reporte = 1
    }
}
