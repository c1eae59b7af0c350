/*
 * Numbered comment on a product. CODIGO_MODELO has a setter and defaults to "11".
 */
using System;

namespace Common.Entities
{
    public class ComentarioProducto
    {
        public string CODIGO_MODELO { get; set; } = "11";
        public long idComentarioProducto { get; set; }
        public int consecutivo { get; set; }
        public long idProducto { get; set; }
        public string comentario { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
    }
}
