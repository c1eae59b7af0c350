/*
 * Integration tests run RepositorioUsuario against a live database. Each test first seeds or
 * clears rows with raw SQL through Db.execute, then calls the repository and checks both the
 * returned objects and the table contents read back with Db.scalar. The helper nuevo builds a user
 * with a fixed plain password and audit fields. The first test walks one user from insert through
 * read, update and attendance change to delete, so each later assert depends on the earlier calls
 * succeeding in that order.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioUsuarioTests
    {
        /// <summary>
        /// Db.esperarNuevoId runs once before each new user is built. idEmpleado defaults to 0 when
        /// the caller does not tie the user to a seeded employee.
        /// </summary>
        public static Usuario nuevo(string username, long idEmpleado = 0)
        {
            Db.esperarNuevoId();
            return new Usuario
            {
                username = username, password = "clave", estatus = EstatusEntidad.Activo, empleado = new Empleado { idEmpleado = idEmpleado },
                usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now
            };
        }

        [Fact]
        public void altaConsultaActualizacionYBaja()
        {
            // insert ignore leaves rows from earlier runs in place instead of failing on their
            // keys, and the leading delete clears a leftover row for this username before the add.
            Db.execute("delete from usuario where username='i2_alta'; insert ignore into sucursal (idSucursal) values (92001),(92002);" +
                "insert ignore into empleado (idEmpleado,idPersona,idPuesto) values (92001,92001,7); insert ignore into persona (idPersona,nombre,apellidoPaterno,apellidoMaterno) values (92001,'ANA','LUNA','SOL')");
            var repo = new RepositorioUsuario();
            var usuario = nuevo("i2_alta", 92001);
            // With tipoPermiso DEFAULT, the later asserts expect permissions 1, 2 and 3 and a
            // usuario_sucursal row for each of the two seeded sucursales.
            usuario.tipoPermiso = "DEFAULT";
            long id = repo.entityAdd(usuario, TipoConexion.cx_BD_Mestra);

            Assert.True(id > 0);
            var leido = repo.usuarioPorId(id, TipoConexion.cx_BD_Mestra);
            // The username comes back in upper case and the password as the SHA-256 of the plain
            // text, so entityAdd transforms both before storing them.
            Assert.Equal("I2_ALTA", leido.username);
            Assert.Equal(Common.Utils.Utils.GetSha256("clave"), leido.password);
            Assert.Equal(92001, leido.empleado.idEmpleado);
            // usuario_sucursal rows are keyed by the upper-case username, and the id filter limits
            // the count to the two seeded sucursales.
            Assert.Equal(2L, Db.scalar("select count(*) from usuario_sucursal where usuario='I2_ALTA' and idSucursal in (92001,92002)"));
            Assert.Equal("1,2,3", Db.scalar("select group_concat(permiso order by permiso) from usuario_permiso where usuario='I2_ALTA'"));
            // entityList builds empleadoStr from the linked persona's nombre and both apellidos
            // joined by spaces, here ANA LUNA SOL.
            Assert.Equal("ANA LUNA SOL", repo.entityList().Single(x => x.idUsuario == id).empleadoStr);

            // With actualizarPassword set, entityUpdate rehashes the new password. The stored
            // permissions end up exactly 41 and 42, so the earlier 1,2,3 set is replaced rather
            // than extended.
            leido.actualizarPassword = true;
            leido.password = "nueva";
            leido.permisos = new List<string> { "41", "42" };
            Assert.Equal(id, repo.entityUpdate(leido, TipoConexion.cx_BD_Mestra));
            Assert.Equal(Common.Utils.Utils.GetSha256("nueva"), repo.usuarioPorId(id, TipoConexion.cx_BD_Mestra).password);
            Assert.Equal("41,42", Db.scalar("select group_concat(permiso order by permiso) from usuario_permiso where usuario='I2_ALTA'"));
            // actualizarAtiende writes the atiende column for the given id and reports success as
            // true.
            Assert.True(repo.actualizarAtiende(id, "MOSTRADOR"));
            Assert.Equal("MOSTRADOR", Db.scalar($"select atiende from usuario where idUsuario={id}"));

            // entityRemove returns 1 for the deleted row, and afterwards usuarioPorId returns null
            // for that id.
            Assert.Equal(1, repo.entityRemove(id, TipoConexion.cx_BD_Mestra));
            Assert.Null(repo.usuarioPorId(id, TipoConexion.cx_BD_Mestra));
        }

        [Fact]
        public void usuarioExistenteRegresaMenos10YUsuarioBaseClonaPermisos()
        {
            // The base user is inserted directly with permissions 51 and 52, which the clone is
            // expected to copy.
            Db.execute("delete from usuario where username in ('I2_BASE','I2_CLON'); delete from usuario_permiso where usuario in ('I2_BASE','I2_CLON');" +
                "insert into usuario (idUsuario,username,estatus) values (92101,'I2_BASE','1'); insert into usuario_permiso (usuario,permiso) values ('I2_BASE',51),('I2_BASE',52)");
            var repo = new RepositorioUsuario();
            // The lower-case i2_base collides with the seeded I2_BASE, and entityAdd signals the
            // duplicate with -10 instead of an id.
            Assert.Equal(-10, repo.entityAdd(nuevo("i2_base"), TipoConexion.cx_BD_Mestra));

            var clon = nuevo("I2_CLON");
            // With tipoPermiso USUARIO and usuarioBase set, the new user's permissions are copied
            // from I2_BASE.
            clon.tipoPermiso = "USUARIO";
            clon.usuarioBase = "I2_BASE";
            Assert.True(repo.entityAdd(clon, TipoConexion.cx_BD_Mestra) > 0);
            Assert.Equal("51,52", Db.scalar("select group_concat(permiso order by permiso) from usuario_permiso where usuario='I2_CLON'"));
        }

        [Fact]
        public void usuariosPorPuesto()
        {
            // Both users share idPuesto 92 but differ in estatus, '1' for one and '0' for the
            // other.
            Db.execute("delete from usuario where idUsuario in (92201,92202); insert ignore into empleado (idEmpleado,idPuesto) values (92201,92),(92202,92);" +
                "insert into usuario (idUsuario,username,estatus,idEmpleado) values (92201,'I2_PUESTO_ACT','1',92201),(92202,'I2_PUESTO_INA','0',92202)");
            var repo = new RepositorioUsuario();
            // A list holding only 0 with the flag true returns active users headed by the
            // placeholder SELECCIONE..., and inactive users are left out.
            var todos = repo.usuariosPorPuesto(new List<int> { 0 }, true).ToList();
            Assert.Equal("SELECCIONE...", todos[0]);
            Assert.Contains("I2_PUESTO_ACT", todos);
            Assert.DoesNotContain("I2_PUESTO_INA", todos);
            // With real puestos and the flag false, no placeholder is added and the result is
            // exactly these two users regardless of estatus, in this order.
            Assert.Equal(new[] { "I2_PUESTO_ACT", "I2_PUESTO_INA" }, repo.usuariosPorPuesto(new List<int> { 92, 93 }, false));
        }
    }
}
