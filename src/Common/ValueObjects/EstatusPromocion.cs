namespace Common.ValueObjects
{
    /// <summary>
    /// Se guarda como entero en promocion.estatus (1 = vigente)
    /// </summary>
    public enum EstatusPromocion
    {
    }
}
