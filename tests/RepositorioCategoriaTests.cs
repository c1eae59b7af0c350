/*
 * Tests RepositorioCategoria. Listing reads back an inserted category with its description and
 * salary range. The combo catalog puts id -1 first only when requested. Add and update each report
 * one affected row.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioCategoriaTests
    {
        [Fact]
        public void listaCategoriasYElCombo()
        {
            Db.execute("insert into categoria (idCategoria, descripcion, sueldoMinimo, sueldoMaximo) values (4401, 'I4 CHOFER', 100, 200)");
            var repositorio = new RepositorioCategoria();
            Assert.Equal("I4 CHOFER", repositorio.entityList().Single(x => x.idCategoria == 4401).descripcion);
            Assert.Equal(200m, repositorio.entityList().Single(x => x.idCategoria == 4401).sueldoMaximo);

            var combo = repositorio.catalogo(true).ToList();
            Assert.Equal(-1, combo[0].idCategoria);
            Assert.Contains(combo, x => x.idCategoria == 4401);
            Assert.DoesNotContain(repositorio.catalogo(false), x => x.idCategoria == -1);
        }

        [Fact]
        public void agregaYActualizaUnaCategoriaConSusSueldos()
        {
            var repositorio = new RepositorioCategoria();
            // The id comes from the entity, 4407, so the update and the later reads find the row
            // under that id.
            Assert.Equal(1, repositorio.entityAdd(new Categoria { idCategoria = 4407, descripcion = "VENDEDOR", sueldoMinimo = 150, sueldoMaximo = 300 }, TipoConexion.Local));
            Assert.Equal(1, repositorio.entityUpdate(new Categoria { idCategoria = 4407, descripcion = "VENDEDOR MOSTRADOR", sueldoMinimo = 180, sueldoMaximo = 350 }, TipoConexion.Local));
            Assert.Equal("VENDEDOR MOSTRADOR", repositorio.entityList().Single(x => x.idCategoria == 4407).descripcion);
            // Reads the stored salaries as text; the expected '180.00-350.00' shows both values
            // were replaced by the update and are kept with two decimals.
            Assert.Equal("180.00-350.00", Db.scalar("select concat(sueldoMinimo,'-',sueldoMaximo) from categoria where idCategoria=4407"));
        }
    }
}
