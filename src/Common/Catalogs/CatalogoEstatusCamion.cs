/*
 * Holds only an int id; Camion uses this type for its estatus.
 */
namespace Common.Catalogs
{
    public class CatalogoEstatusCamion
    {
        public int idEstatus { get; set; }
    }
}
