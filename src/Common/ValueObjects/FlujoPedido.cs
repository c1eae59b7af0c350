/*
 * Most statuses have several names with one value; for example, Frente, CLIENTE_LLEVA,
 * CLIENTELLEVA and CLIENTE_SE_LO_LLEVA are all 8. ClienteLleva, however, is 12 and is a different
 * status. Aliases compare equal, so a switch cannot list two of them as separate cases.
 * Enum.ToString on a shared value may also return any one of its names.
 */
namespace Common.ValueObjects
{
    /// <summary>
    /// Estatus del flujo de un pedido (flujo_remision.estatus, flujo_traspaso.estatus, envio.estatus)
    /// </summary>
    public enum FlujoPedido
    {
        Desconocido = -1,
        Guardado = 0,
        GUARDADO = 0,
        INICIADO = 0,
        Generado = 0,
        PORPROCESAR = 0,
        Impreso = 1,
        GENERADO = 1,
        IMPRESO = 1,
        Proceso = 2,
        PROCESO = 2,
        Cargando = 3,
        CARGANDO = 3,
        CARGADO = 3,
        Ruta = 4,
        EN_RUTA = 4,
        RUTA = 4,
        ENRUTA = 4,
        Entregado = 5,
        ENTREGADO = 5,
        Cancelado = 6,
        CANCELADO = 6,
        Cancelada = 6,
        Ruteo = 7,
        BLOQUEADO = 7,
        Frente = 8,
        CLIENTE_LLEVA = 8,
        CLIENTELLEVA = 8,
        Oficina = 9,
        PORELIMINAR = 9,
        NoEntregado = 10,
        NO_ENTREGADO = 10,
        NOENTREGADO = 10,
        Liquidar = 11,
        ClienteLleva = 12,
        CANCELACION_PENDIENTE = 13,
        VENTA = 14,
        CLIENTE_SE_LO_LLEVA = 8
    }
}
