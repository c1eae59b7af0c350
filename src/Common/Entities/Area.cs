/*
 * Area entity that holds its manager as an Empleado object, where CatalogoArea has text.
 * CODIGO_MODELO is get-only and fixed at "31".
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class Area
    {
        public string CODIGO_MODELO { get; } = "31";
        public long idArea { get; set; }
        public string descripcion { get; set; }
        public Empleado encargado { get; set; }
        public bool aplicaRequisicion { get; set; }
        public EstatusEntidad estatus { get; set; }
    }
}
