/*
 * An audit entry: the event, the authorizing user, the printer and machine used, and the creator
 * and creation time.
 */
namespace Common.Entities
{
    public class Auditoria
    {
        public int idAuditoria { get; set; }
        public string evento { get; set; }
        public string usuarioAutorizacion { get; set; }
        public string impresora { get; set; }
        public string usuarioCreacion { get; set; }
        public System.DateTime fechaCreacion { get; set; }
        public string maquina { get; set; }
    }
}
