/*
 * Municipality row that carries its state's id and name, plus an EstatusEntidad status.
 */
using Common.ValueObjects;

namespace Common.Catalogs
{
    public class CatalogoMunicipio
    {
        public int idMunicipio { get; set; }
        public string descripcion { get; set; }
        public int idEstado { get; set; }
        public string estado { get; set; }
        public EstatusEntidad estatus { get; set; }
    }
}
