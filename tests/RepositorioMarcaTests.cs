/*
 * Adds a brand, finds its generated id by description, and updates it to inactive. It then checks
 * entityList and the catalog, whose first entry is -1.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioMarcaTests
    {
        [Fact]
        public void altaActualizacionYCatalogo()
        {
            // Deleting by prefix clears rows from earlier runs, so the lookup by description
            // returns one id.
            Db.execute("delete from marca where descripcion like 'I2 MARCA%'");
            var repo = new RepositorioMarca();
            Assert.Equal(1, repo.entityAdd(new Marca { descripcion = "I2 MARCA", estatus = EstatusEntidad.Activo }, TipoConexion.Local));
            int id = Convert.ToInt32(Db.scalar("select idMarca from marca where descripcion='I2 MARCA'"));

            // The update carries only id, description and status, and returns 1.
            Assert.Equal(1, repo.entityUpdate(new Marca { idMarca = id, descripcion = "I2 MARCA 2", estatus = EstatusEntidad.Inactivo }, TipoConexion.Local));
            Assert.Equal(EstatusEntidad.Inactivo, repo.entityList().Single(x => x.idMarca == id).estatus);
            var catalogo = repo.catalogo(true).ToList();
            Assert.Equal(-1, catalogo[0].idMarca);
            Assert.Equal("I2 MARCA 2", catalogo.Single(x => x.idMarca == id).descripcion);
        }
    }
}
