/*
 * Flat area row: a long id, text fields, two bool flags and an EstatusEntidad status, with no
 * behavior of its own.
 */
using Common.ValueObjects;

namespace Common.Catalogs
{
    public class CatalogoArea
    {
        public long idArea { get; set; }
        public string descripcion { get; set; }
        public string encargado { get; set; }
        public string idEmpleado { get; set; }
        public bool aplicaRequisicion { get; set; }
        public EstatusEntidad estatus { get; set; }
        public bool seleccionado { get; set; }
    }
}
