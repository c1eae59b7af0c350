namespace Common.Entities
{
    public class Auditoria
    {
        public string evento { get; set; }
        public string usuarioAutorizacion { get; set; }
        public string impresora { get; set; }
    }
}
