/*
 * UsuarioDao.login is checked against users inserted with raw SQL. A wrong password returns false,
 * and the right one returns true and fills the static UsuarioLoginCache with idUsuario, username
 * and the row's idEmpleado as idPersona.
 */
using Common.Cache;
using DataAccess.Dao;
using Xunit;

namespace DataAccess.Tests
{
    public class UsuarioDaoTests
    {
        [Fact]
        public void loginLlenaElCacheSoloConUsuarioYPasswordCorrectos()
        {
            Db.execute("insert into usuario (idUsuario,username,password,estatus,idEmpleado) values (9001,'DAO','clave',1,77)");
            var dao = new UsuarioDao();
            Assert.False(dao.login("DAO", "otra"));
            Assert.True(dao.login("DAO", "clave"));
            Assert.Equal(9001, UsuarioLoginCache.idUsuario);
            Assert.Equal("DAO", UsuarioLoginCache.username);
            Assert.Equal(77, UsuarioLoginCache.idPersona);
        }

        [Fact]
        public void loginConIdsDeDieciochoDigitos()
        {
            // Eighteen-digit ids exceed the int range, so the cache must hold them as long values
            // without truncation.
            Db.execute("insert into usuario (idUsuario,username,password,estatus,idEmpleado) values (312026121017581465,'DAO17','clave',1,112026121017581465)");
            Assert.True(new UsuarioDao().login("DAO17", "clave"));
            Assert.Equal(312026121017581465, UsuarioLoginCache.idUsuario);
            Assert.Equal(112026121017581465, UsuarioLoginCache.idPersona);
        }
    }
}
