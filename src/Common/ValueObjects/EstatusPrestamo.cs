namespace Common.ValueObjects
{
    /// <summary>
    /// Loan status from 0 to 4. Two or three spellings share each value from 1 up, so they compare
    /// equal.
    /// </summary>
    public enum EstatusPrestamo
    {
        recibido = 0,
        Autorizado = 1,
        aprobado = 1,
        Cancelado = 2,
        cancelado = 2,
        CANCELADO = 2,
        Finalizado = 3,
        finalizado = 3,
        Terminado = 4,
        terminado = 4,
    }
}
