namespace Common.ValueObjects
{
    /// <summary>
    /// Three warehouse movement codes, with explicit values 40, 41 and 42.
    /// </summary>
    public enum MovimientosAlmacen
    {
        ENT_TAL = 40,
        VTA_TAL = 41,
        DEV_TAL = 42,
    }
}
