namespace Common.ValueObjects
{
    /// <summary>
    /// Copy count where each member's value equals its number, 1 to 3.
    /// </summary>
    public enum NumeroCopias
    {
        Una = 1,
        Dos = 2,
        Tres = 3
    }
}
