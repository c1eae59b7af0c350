namespace Common.ValueObjects
{
    /// <summary>
    /// Pedidos que muestra la gráfica de logística: Frentes los de frentes que recibe la sucursal, si no los de la sucursal
    /// </summary>
    public enum InformacionGrafica
    {
        Frentes = 1
    }
}
