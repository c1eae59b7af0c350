/*
 * Checks that RepositorioAuditoria.entityAdd upper-cases evento and usuarioAutorizacion and takes
 * usuarioCreacion from the session username, writing NO_USUARIO when that username is null.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioAuditoriaTests
    {
        [Fact]
        public void entityAddGuardaEnMayusculasConElUsuarioDeLaSesion()
        {
            var repositorio = new RepositorioAuditoria();
            // The session username is saved here and restored in finally, so tests that run later
            // keep their user even if a call inside fails.
            var usuario = UsuarioLoginCache.username;
            try
            {
                UsuarioLoginCache.username = null;
                Assert.Equal(1, repositorio.entityAdd(new Auditoria { evento = "reimpresion i3 a", usuarioAutorizacion = "jefe", impresora = "EPSON" }, TipoConexion.Local));
                UsuarioLoginCache.username = "CAJERO_I3";
                Assert.Equal(1, repositorio.entityAdd(new Auditoria { evento = "reimpresion i3 b", usuarioAutorizacion = "jefe", impresora = "EPSON" }, TipoConexion.Local));
            }
            finally { UsuarioLoginCache.username = usuario; }
            // The lookups use the upper-cased eventos, because the lower-case text passed in is
            // stored upper-cased.
            Assert.Equal("NO_USUARIO|JEFE", Db.scalar("select concat(usuarioCreacion,'|',usuarioAutorizacion) from auditoria where evento='REIMPRESION I3 A'"));
            Assert.Equal("CAJERO_I3", Db.scalar("select usuarioCreacion from auditoria where evento='REIMPRESION I3 B'"));
        }
    }
}
