/*
 * Entity screen actions: save 0, consult 1, edit 2.
 */
namespace Common.ValueObjects
{
    public enum AccionesEntidad
    {
        GUARDAR = 0,
        CONSULTAR = 1,
        EDITAR = 2
    }
}
