/*
 * An email address for a branch, with its own id and a description.
 */
namespace Common.Entities
{
    public class CorreoSucursal
    {
        public long idCorreoSucursal { get; set; }
        public long idSucursal { get; set; }
        public string correo { get; set; }
        public string descripcion { get; set; }
    }
}
