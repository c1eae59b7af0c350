/*
 * Checks the state repository. catalogo by country returns states sorted by description, and the
 * parameterless catalogo also returns the inserted states. estadoPorId maps the country and
 * status, or returns null for an unknown id. Country -1 with the combo flag yields only the -1
 * entry.
 */
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioEstadoTests
    {
        [Fact]
        public void catalogoPorPaisYEstadoPorId()
        {
            // Deleting first keeps the insert from clashing with rows left by an earlier run. B is
            // inserted before A, so getting A first shows the catalog is sorted by description.
            Db.execute("delete from estado where idEstado in (92601,92602); insert into estado (idEstado,descripcion,idPais,estatus) values (92601,'I2 ESTADO B',92601,1),(92602,'I2 ESTADO A',92601,1)");
            var repo = new RepositorioEstado();

            Assert.Equal(new[] { "I2 ESTADO A", "I2 ESTADO B" }, repo.catalogo(92601, false).Select(x => x.descripcion));
            Assert.Contains(repo.catalogo(), x => x.idEstado == 92601);
            var estado = repo.estadoPorId(92601);
            Assert.Equal((92601, EstatusEntidad.Activo), (estado.pais.idPais, estado.estatus));
            Assert.Null(repo.estadoPorId(92699));
        }

        [Fact]
        public void paisMenosUnoSoloDaElCombo()
        {
            Assert.Equal(new[] { -1 }, new RepositorioEstado().catalogo(-1, true).Select(x => x.idEstado));
        }
    }
}
