/*
 * Element reference for a warehouse adjustment: id, TipoElemento, trip number and creating user.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class AjusteAlmacenElemento
    {
        public long idElemento { get; set; }
        public TipoElemento tipoElemento { get; set; }
        public int numeroViaje { get; set; }
        public string usuarioCreacion { get; set; }
    }
}
