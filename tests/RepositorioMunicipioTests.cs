/*
 * Tests the municipality repository against the live database. The test resets a fixed state, then
 * adds a municipality under it and updates it. It then reads the municipality back through the
 * filtered catalog, the full catalog and the by-id lookup.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioMunicipioTests
    {
        [Fact]
        public void altaActualizacionCatalogoPorEstadoYPorId()
        {
            // Municipalities of state 92801 are deleted before the state itself, and then the
            // state is reinserted, so each run starts with no municipalities under it.
            Db.execute("delete from municipio where idEstado=92801; delete from estado where idEstado=92801; insert into estado (idEstado,descripcion,idPais) values (92801,'I2 ESTADO MUN',1)");
            var repo = new RepositorioMunicipio();
            Assert.Equal(1, repo.entityAdd(new Municipio { descripcion = "i2 municipio", estado = new Estado { idEstado = 92801 }, estatus = EstatusEntidad.Activo }, TipoConexion.Local));
            // After the reset the state holds exactly one municipality, so this query finds the id
            // of the one just added.
            int id = Convert.ToInt32(Db.scalar("select idMunicipio from municipio where idEstado=92801"));
            Assert.Equal(1, repo.entityUpdate(new Municipio { idMunicipio = id, descripcion = "i2 municipio 2", estado = new Estado { idEstado = 92801 }, estatus = EstatusEntidad.Inactivo }, TipoConexion.Local));

            var municipio = repo.catalogo(92801, false).Single();
            // The catalog returns the description upper-cased and gives the state by its
            // description.
            Assert.Equal(("I2 MUNICIPIO 2", "I2 ESTADO MUN", EstatusEntidad.Inactivo), (municipio.descripcion, municipio.estado, municipio.estatus));
            Assert.Contains(repo.catalogo(), x => x.idMunicipio == id);
            Assert.Equal(92801, repo.municipioPorId(id).estado.idEstado);
            // Filtering by -1 with the flag set yields a single entry whose id is -1.
            Assert.Equal(new[] { -1 }, repo.catalogo(-1, true).Select(x => x.idMunicipio));
        }
    }
}
