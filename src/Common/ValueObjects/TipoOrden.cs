namespace Common.ValueObjects
{
    /// <summary>
    /// Order types 1 to 6; Compra and COMPRA share 1 and compare equal.
    /// </summary>
    public enum TipoOrden
    {
        Compra = 1,
        Devolucion = 2,
        Domicilio = 3,
        Solicitud = 4,
        Ajuste = 5,
        COMPRA = 1,
        TALLER = 6
    }
}
