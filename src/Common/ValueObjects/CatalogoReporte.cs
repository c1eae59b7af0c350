/*
 * Report catalogs with implicit values: Colonias 0, Clientes 1.
 */
namespace Common.ValueObjects
{
    public enum CatalogoReporte
    {
        Colonias,
        Clientes
    }
}
