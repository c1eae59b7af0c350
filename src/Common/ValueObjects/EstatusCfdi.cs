namespace Common.ValueObjects
{
    /// <summary>
    /// CFDI status from ninguno at -1 up to seleccionado at 3.
    /// </summary>
    public enum EstatusCfdi
    {
        ninguno = -1,
        Pendiente = 0,
        Timbrada = 1,
        Cancelada = 2,
        seleccionado = 3
    }
}
