/*
 * Tests login, permissions and branch access through RepositorioSeguridad, which returns an empty
 * string on success and a Spanish message on failure. The first test seeds a branch and a
 * permission tree with 92301 and 92302 under 92300. It creates a user with
 * RepositorioUsuarioTests.nuevo, logs in, and checks that assigning and removing permissions
 * changes what autorizar accepts. The other tests check that a permission assigned twice is stored
 * once, and that the three login failures leave UsuarioLoginCache untouched.
 */
using Common.Cache;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioSeguridadTests
    {
        [Fact]
        public void loginPermisosYSucursalesDeUnUsuarioDeRepositorioUsuario()
        {
            // Deleting the user and its permissions first lets entityAdd and the permission list
            // start empty on every run.
            Db.execute("delete from usuario where username='I2_SEG'; delete from usuario_permiso where usuario='I2_SEG'; insert ignore into sucursal (idSucursal) values (92001);" +
                "insert ignore into permiso (idPermiso,descripcion,padre) values (92300,'VENTAS',0),(92301,'NOTAS',92300),(92302,'TICKETS',92300)");
            // The assertion on idPersona shows that the second argument becomes the user's person
            // id.
            var usuario = RepositorioUsuarioTests.nuevo("i2_seg", 92300);
            usuario.permisos = new List<string> { "92301" };
            long id = new RepositorioUsuario().entityAdd(usuario, TipoConexion.cx_BD_Mestra);
            var repo = new RepositorioSeguridad();

            // Login accepts the lower-case name, while the cache holds it upper-cased.
            Assert.Equal("", repo.login("i2_seg", "clave"));
            Assert.Equal(id, UsuarioLoginCache.idUsuario);
            Assert.Equal("I2_SEG", UsuarioLoginCache.username);
            Assert.Equal(92300, UsuarioLoginCache.idPersona);
            Assert.Contains("92001", repo.obtenerSucursales("I2_SEG", TipoConexion.cx_BD_Mestra));
            // listaMenusPermisos takes a parent id as a string and returns that parent's children.
            Assert.Equal(new[] { "NOTAS", "TICKETS" }, repo.listaMenusPermisos("92300").Select(x => x.descripcion));

            repo.asignarPermiso("I2_SEG", "92302");
            repo.eliminarPermiso("I2_SEG", "92301");
            // After one assignment and one removal, only 92302 remains.
            Assert.Equal(new List<string> { "92302" }, repo.obtenerPermisos("I2_SEG", TipoConexion.cx_BD_Mestra));
            Assert.Equal("", repo.autorizar("I2_SEG", "clave", "92302"));
            // A correct password without the permission gives its own message, separate from a
            // wrong password.
            Assert.Equal("El usuario no tiene el permiso para esta operación.", repo.autorizar("I2_SEG", "clave", "92301"));
        }

        [Fact]
        public void unPermisoSeTieneUnaSolaVez()
        {
            Db.execute("delete from usuario_permiso where usuario='I16_PERMISO'");
            var repo = new RepositorioSeguridad();
            repo.asignarPermiso("I16_PERMISO", "13");
            // The second assignment adds no duplicate row.
            repo.asignarPermiso("I16_PERMISO", "13");
            Assert.Equal(new List<string> { "13" }, repo.obtenerPermisos("I16_PERMISO", TipoConexion.cx_BD_Mestra));
        }

        [Fact]
        public void usuarioDesconocidoInactivoOContrasenaIncorrecta()
        {
            // Passwords are stored as the GetSha256 hash. estatus '1' makes a user active and '0'
            // inactive.
            Db.execute($"delete from usuario where idUsuario in (92401,92402); insert into usuario (idUsuario,username,password,estatus) values " +
                $"(92401,'I2_ACTIVO','{Common.Utils.Utils.GetSha256("clave")}','1'),(92402,'I2_INACTIVO','{Common.Utils.Utils.GetSha256("clave")}','0')");
            var repo = new RepositorioSeguridad();
            // A known value here lets the test show that failed logins do not overwrite the cached
            // user.
            UsuarioLoginCache.username = "NADIE";

            Assert.Equal("El usuario no existe.", repo.login("I2_NOEXISTE", "clave"));
            Assert.Equal("El usuario está inactivo.", repo.login("I2_INACTIVO", "clave"));
            Assert.Equal("La contraseña es incorrecta.", repo.login("I2_ACTIVO", "otra"));
            Assert.Equal("NADIE", UsuarioLoginCache.username);
            Assert.Equal("", repo.validacionPassword("I2_ACTIVO", "clave"));
            // autorizar checks the password before the permission, so a wrong password reports the
            // password message.
            Assert.Equal("La contraseña es incorrecta.", repo.autorizar("I2_ACTIVO", "otra", "1"));
        }
    }
}
