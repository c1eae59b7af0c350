namespace Common.ValueObjects
{
    public enum OrigenRequisicion
    {
        NINGUNO = 0,
        REMISION = 1,
        TRASPASO = 2
    }
}
