namespace Common.ValueObjects
{
    /// <summary>
    /// Adjustment origins: NINGUNO is 0, then 2 through 20, with no member for 1. A cast 1 is
    /// therefore an unnamed value that Enum.IsDefined rejects.
    /// </summary>
    public enum OrigenAjuste
    {
        NINGUNO = 0,
        TICKET = 2,
        PEDIDO = 3,
        CREDITO = 4,
        NOTA_SIN_ENVIO = 5,
        CLIENTE_SE_LO_LLEVA = 6,
        FRENTE = 7,
        TRASPASOS = 8,
        TRASPASOS_UNIFORMES = 9,
        ENTRADA_COMPRA = 10,
        ENTRADA_TRASPASO = 11,
        ENTRADA_TALLER = 12,
        ENTRADA_COMPRA_UNIFORMES = 13,
        DEVOLUCIONES = 14,
        USO_INTERNO = 15,
        MATERIAL_DANIADO = 16,
        ADQUISICION = 17,
        PRODUCCION_INTERNA = 18,
        ORDEN_TALLER = 19,
        TALLER = 20
    }
}
