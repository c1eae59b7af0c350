/*
 * Creates a user, logs in with it and prints the brand catalog, as one console run. Each step
 * depends on the one before it: the login only finds the user that entityAdd has just stored, and
 * the printed cache values come from that login. The brand listing uses its own repository and
 * does not depend on the session.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;

namespace Example
{
    /// <summary>
    /// Crea un usuario, inicia sesión con él y lista el catálogo de marcas, contra la base de datos del App.config
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // The yyMMddHHmmss suffix makes usernames differ between runs at least one second
            // apart. Two runs within the same second build the same username.
            var usuario = new Usuario
            {
                username = "EJEMPLO" + DateTime.Now.ToString("yyMMddHHmmss"), password = "secreto", estatus = EstatusEntidad.Activo,
                empleado = new Empleado(), tipoPermiso = "DEFAULT", usuarioCreacion = "EJEMPLO", fechaCreacion = DateTime.Now,
                usuarioModificacion = "EJEMPLO", fechaModificacion = DateTime.Now
            };
            // The returned id is only printed. The steps after this one find the user again by
            // username, not by this id.
            long idUsuario = new RepositorioUsuario().entityAdd(usuario, TipoConexion.cx_BD_Mestra);
            Console.WriteLine("RepositorioUsuario.entityAdd: usuario {0} creado con id {1}", usuario.username, idUsuario);

            // The password passed here must stay equal to the password set on the new user above,
            // or the login cannot match it.
            string mensaje = new RepositorioSeguridad().login(usuario.username, "secreto");
            // An empty message counts as success, and only then are the UsuarioLoginCache values
            // printed. Any other text is printed as it came back.
            Console.WriteLine("RepositorioSeguridad.login: {0}", mensaje.Length == 0
                ? string.Format("sesión iniciada, UsuarioLoginCache.username={0}, idUsuario={1}", UsuarioLoginCache.username, UsuarioLoginCache.idUsuario)
                : mensaje);

            Console.WriteLine("RepositorioMarca.catalogo:");
            foreach (Marca marca in new RepositorioMarca().catalogo(false))
            {
                Console.WriteLine("  {0} {1}", marca.idMarca, marca.descripcion);
            }
        }
    }
}
