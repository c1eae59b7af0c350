/*
 * Flat client row. Its creation and modification dates are strings, not DateTime as on the Cliente
 * entity, and credito is text kept beside the numeric aplicaCredito and creditoMaximo.
 */
namespace Common.Catalogs
{
    public class CatalogoCliente
    {
        public long idCliente { get; set; }
        public string cliente { get; set; }
        public string telefono { get; set; }
        public string celular { get; set; }
        public string rfc { get; set; }
        public string correo { get; set; }
        public long idPersona { get; set; }
        public bool aplicaCredito { get; set; }
        public double creditoMaximo { get; set; }
        public string filtro { get; set; }
        public string segmento { get; set; }
        public string credito { get; set; }
        public string fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        public string fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
    }
}
