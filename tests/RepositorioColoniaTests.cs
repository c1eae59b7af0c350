/*
 * Tests RepositorioColonia. The first test clears and recreates municipio 93101 and sets the
 * cached current sucursal. It then adds a colonia on SegundaConexion, expecting a generated id
 * starting with 32, updates its flete and reads it back. After that it stores a zona twice through
 * validarAltaEditaZona, expects the read to show the second value, and checks the per-municipio
 * catalog. The second test reads parameters for a kilometre value that falls inside a stored
 * range.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioColoniaTests
    {
        [Fact]
        public void altaConIdGeneradoActualizacionZonaYCatalogo()
        {
            Db.execute("delete from colonia where idMunicipio=93101; delete from municipio where idMunicipio=93101; insert into municipio (idMunicipio,descripcion,idEstado) values (93101,'I2 MUNICIPIO COL',1)");
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 93101 };
            var repo = new RepositorioColonia();
            var colonia = new Colonia { descripcion = "i2 centro", pais = new Pais { idPais = 1 }, estado = new Estado { idEstado = 1 }, municipio = new Municipio { idMunicipio = 93101 },
                codigoPostal = "93101", parametro = 1.5, flete = 50, fleteDomingo = 80, kilometros = 3, costoKm = 10, tipo = TipoColonia.Localidad, estatus = EstatusEntidad.Activo,
                usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now };
            long id = repo.entityAdd(colonia, TipoConexion.SegundaConexion);
            Assert.StartsWith("32", id.ToString());

            colonia.flete = 60;
            Assert.Equal(id, repo.entityUpdate(colonia, TipoConexion.SegundaConexion));
            var leida = repo.coloniaPorId(id, TipoConexion.SegundaConexion);
            Assert.Equal(("I2 CENTRO", 60.0, TipoColonia.Localidad, 93101), (leida.descripcion, leida.flete, leida.tipo, leida.municipio.idMunicipio));
            // No zona was given on add, so the read returns a null zona.
            Assert.Null(leida.zona);

            colonia.zona = new ZonaColonia { zona = "norte" };
            repo.validarAltaEditaZona(colonia);
            colonia.zona.zona = "sur";
            repo.validarAltaEditaZona(colonia);
            Assert.Equal("SUR", repo.coloniaPorId(id, TipoConexion.SegundaConexion).zona.zona);
            var catalogo = repo.catalogo(93101, true).ToList();
            Assert.Equal(-1, catalogo[0].idColonia);
            // filtro is the colonia description, the municipio and the postal code joined with no
            // separator.
            Assert.Equal(("SUR", "I2 MUNICIPIO COL", "I2 CENTROI2 MUNICIPIO COL93101"), (catalogo[1].zona, catalogo[1].municipio, catalogo[1].filtro));
            Assert.Single(repo.catalogo(-1, true));
        }

        [Fact]
        public void parametrosPorRangoDeKilometros()
        {
            Db.execute("delete from parametro_colonia where kmInicial=93100; insert into parametro_colonia (kmInicial,kmFinal,costoKM,parametro,envio,envioDomingoFestivo,fechaCreacion,fechaModificacion) values (93100,93110,7,1.2,100,30,now(),now())");
            var repo = new RepositorioColonia();
            var parametro = repo.parametrosColonia(93105, TipoConexion.Local);
            // envioDomingoFestivo comes back as 130, the stored envio 100 plus the stored 30,
            // while costoKM and envio come back as stored.
            Assert.Equal((7.0, 100.0, 130.0), (parametro.costoKM, parametro.envio, parametro.envioDomingoFestivo));
            // A kilometre value outside every stored range gives null.
            Assert.Null(repo.parametrosColonia(93999, TipoConexion.Local));
        }
    }
}
