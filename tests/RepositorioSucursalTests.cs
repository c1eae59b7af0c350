/*
 * Tests the sucursal repository: adding with a given id, reading back by id with its estado joined
 * in, updating, generating an id when none is supplied, and the combo catalog. The tests write
 * straight to the sucursal and estado tables through Db, so they depend on rows other tests leave
 * behind. The last test empties the table and restores it from a copy.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioSucursalTests
    {
        /// <summary>
        /// Builds a sucursal with mixed-case text so the tests can check how each field is
        /// normalized. Id 0 leaves the id for the repository to generate.
        /// </summary>
        static Sucursal sucursal(long id) => new Sucursal
        {
            idSucursal = id, descripcion = "matriz i3", telefono = "555", propietario = "dueño", correo = "Matriz@I3", fax = "556", rfc = "xaxx010101000", cp = "64000",
            empresa = new Empresa { idEmpresa = 3001 }, fechaCreacion = DateTime.Today, usuarioCreacion = "I3", fechaModificacion = DateTime.Today, usuarioModificacion = "I3",
            abreviatura = "MI3", estado = new Estado { idEstado = 3301 }
        };

        [Fact]
        public void altaConsultaYActualizacionDeSucursal()
        {
            Db.execute("insert into estado (idEstado, descripcion) values (3301, 'NUEVO LEON I3')");
            var repositorio = new RepositorioSucursal();
            // With an explicit id on a local connection, entityAdd returns that same id.
            Assert.Equal(33000001, repositorio.entityAdd(sucursal(33000001), TipoConexion.Local));
            var leida = repositorio.sucursalPorId(33000001);
            // descripcion and rfc come back upper-cased, and the estado description comes from the
            // row inserted above.
            Assert.Equal("MATRIZ I3", leida.descripcion);
            Assert.Equal("XAXX010101000", leida.rfc);
            Assert.Equal("NUEVO LEON I3", leida.estado.descripcion);
            Assert.Equal(3001, leida.empresa.idEmpresa);

            leida.descripcion = "centro i3";
            leida.correo = "Centro@I3";
            Assert.Equal(33000001, repositorio.entityUpdate(leida, TipoConexion.Local));
            var actualizada = repositorio.entityList().Single(x => x.idSucursal == 33000001);
            Assert.Equal("CENTRO I3", actualizada.descripcion);
            // correo is stored lower-cased while descripcion is upper-cased: Centro@I3 reads back
            // as centro@i3.
            Assert.Equal("centro@i3", actualizada.correo);
            // An unknown id yields null rather than an exception.
            Assert.Null(repositorio.sucursalPorId(33999999));
        }

        [Fact]
        public void sinIdEnConexionNormalTomaElMaximoMasDiezYElComboAgregaSeleccione()
        {
            Db.execute("insert into sucursal (idSucursal, descripcion) values (33000100, 'BASE I3')");
            var repositorio = new RepositorioSucursal();
            // The maximum is read before the add, because the generated id is that maximum plus
            // 10. For example, a maximum of 33000100 gives 33000110.
            long maximo = Convert.ToInt64(Db.scalar("select max(idSucursal) from sucursal"));
            Assert.Equal(maximo + 10, repositorio.entityAdd(sucursal(0), TipoConexion.Normal));
            var combo = repositorio.catalogo(true).ToList();
            // The placeholder entry heads the combo with idSucursal -1.
            Assert.Equal(-1, combo[0].idSucursal);
            Assert.Contains(combo, x => x.idSucursal == maximo + 10 && x.abreviatura == "MI3");
        }

        [Fact]
        public void laPrimeraSucursalSinIdTomaDiez()
        {
            // Copies the table aside and empties it so the add sees no rows. The finally block
            // restores the rows even when the assertion fails.
            Db.execute("create table sucursal_copia as select * from sucursal; delete from sucursal");
            try
            {
                // On an empty table the generated id is 10, which fits the missing maximum being
                // taken as 0 plus 10.
                Assert.Equal(10, new RepositorioSucursal().entityAdd(sucursal(0), TipoConexion.Normal));
            }
            finally
            {
                Db.execute("delete from sucursal; insert into sucursal select * from sucursal_copia; drop table sucursal_copia");
            }
        }
    }
}
