namespace Common.ValueObjects
{
    /// <summary>
    /// Element kinds numbered 1 to 4; zero has no name.
    /// </summary>
    public enum Elemento
    {
        Remision = 1,
        Ticket = 2,
        Reposicion = 3,
        MGV = 4
    }
}
