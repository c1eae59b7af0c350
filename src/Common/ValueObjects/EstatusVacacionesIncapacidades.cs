namespace Common.ValueObjects
{
    /// <summary>
    /// Leave status; the listing's validation query excludes Cancelada, value 2.
    /// </summary>
    public enum EstatusVacacionesIncapacidades
    {
        Solicitada = 0,
        Autorizada = 1,
        Cancelada = 2,
    }
}
