/*
 * Holds only an int id; Camion uses this type for its combustible.
 */
namespace Common.Catalogs
{
    public class CatalogoCombustibleCamion
    {
        public int idCombustible { get; set; }
    }
}
