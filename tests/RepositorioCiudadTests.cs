/*
 * Checks the city repository through add, update, catalog by estado and read by id. Any cities and
 * estado 92701 left from earlier runs are deleted first and the estado is recreated, so exactly
 * one city exists under it.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioCiudadTests
    {
        [Fact]
        public void altaActualizacionCatalogoPorEstadoYPorId()
        {
            Db.execute("delete from ciudad where idEstado=92701; delete from estado where idEstado=92701; insert into estado (idEstado,descripcion,idPais) values (92701,'I2 ESTADO CIUDAD',1)");
            var repo = new RepositorioCiudad();
            Assert.Equal(1, repo.entityAdd(new Ciudad { descripcion = "i2 ciudad", estado = new Estado { idEstado = 92701 }, estatus = EstatusEntidad.Activo }, TipoConexion.Local));
            // The add returns a row count and not the new id, so the id is read back through the
            // city's estado.
            int id = Convert.ToInt32(Db.scalar("select idCiudad from ciudad where idEstado=92701"));
            Assert.Equal(1, repo.entityUpdate(new Ciudad { idCiudad = id, descripcion = "i2 ciudad 2", estado = new Estado { idEstado = 92701 }, estatus = EstatusEntidad.Activo }, TipoConexion.Local));

            var catalogo = repo.catalogo(92701, true).ToList();
            Assert.Equal(-1, catalogo[0].idCiudad);
            // The description is expected upper-cased, and the city carries its estado's
            // description.
            Assert.Equal(("I2 CIUDAD 2", "I2 ESTADO CIUDAD"), (catalogo[1].descripcion, catalogo[1].estado.descripcion));
            Assert.Contains(repo.catalogo(), x => x.idCiudad == id);
            Assert.Equal(92701, repo.ciudadPorId(id).estado.idEstado);
            // Estado -1 has no cities, leaving only the selection row.
            Assert.Single(repo.catalogo(-1, true));
        }
    }
}
