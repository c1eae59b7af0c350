/*
 * Static, process-wide store of the logged-in user's ids and status. sucursalActual starts as an
 * empty Sucursal instance rather than null.
 */
using Common.Entities;

namespace Common.Cache
{
    public static class UsuarioLoginCache
    {
        public static long idUsuario { get; set; }
        public static string username { get; set; }
        public static int estatus { get; set; }
        public static long idPersona { get; set; }
        public static Sucursal sucursalActual { get; set; } = new Sucursal();
    }
}
