/*
 * One email address attached to a tax record, with status and an existing flag. CODIGO_MODELO is
 * fixed at "13".
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class CorreoDatosFiscales
    {
        public string CODIGO_MODELO { get; } = "13";
        public long idCorreoDatosFiscales { get; set; }
        public long idDatosFiscales { get; set; }
        public string correo { get; set; }
        public EstatusEntidad estatus { get; set; }
        public bool existente { get; set; }
    }
}
