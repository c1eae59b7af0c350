namespace Common.ValueObjects
{
    /// <summary>
    /// Tipo de respuesta de una pregunta de encuesta; cualquier otro valor (1) se contesta del 1 al 5
    /// </summary>
    public enum TipoRespuestaEncuesta
    {
        rango10 = 2,
        porSiNo = 3,
        multiple = 4,
        porChar = 5
    }
}
