namespace Common.ValueObjects
{
    /// <summary>
    /// Estatus del flujo de un pedido (flujo_remision.estatus)
    /// </summary>
    public enum FlujoPedido
    {
        Guardado = 0,
        Impreso = 1,
        Proceso = 2,
        Cargando = 3,
        Ruta = 4,
        Entregado = 5,
        Cancelado = 6,
        Frente = 8,
        NoEntregado = 10,
        Liquidar = 11,
        ClienteLleva = 12
    }
}
