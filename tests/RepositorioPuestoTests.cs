/*
 * Tests RepositorioPuesto: the catalog with and without the "SELECCIONE..." placeholder, and
 * adding and renaming a job position.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioPuestoTests
    {
        [Fact]
        public void catalogoAgregaSeleccioneSoloEnCombo()
        {
            Db.execute("insert into puesto (idPuesto,descripcion) values (3001,'CAJERO I3')");
            var repositorio = new RepositorioPuesto();
            var combo = repositorio.catalogo(true).ToList();
            // The placeholder with id -1 is added only when catalogo is called with true.
            Assert.Equal(-1, combo[0].idPuesto);
            Assert.Equal("SELECCIONE...", combo[0].descripcion);
            Assert.DoesNotContain(repositorio.catalogo(false), x => x.idPuesto == -1);
            Assert.Equal("CAJERO I3", repositorio.entityList().Single(x => x.idPuesto == 3001).descripcion);
        }

        [Fact]
        public void agregaYRenombraUnPuesto()
        {
            var repositorio = new RepositorioPuesto();
            // entityAdd returns 1 here rather than an id, so the new position is found again by
            // its description.
            Assert.Equal(1, repositorio.entityAdd(new Puesto { descripcion = "CHOFER I16" }, TipoConexion.Local));
            var chofer = repositorio.entityList().Single(x => x.descripcion == "CHOFER I16");
            chofer.descripcion = "CHOFER REPARTO I16";
            Assert.Equal(1, repositorio.entityUpdate(chofer, TipoConexion.Local));
            Assert.Equal("CHOFER REPARTO I16", repositorio.entityList().Single(x => x.idPuesto == chofer.idPuesto).descripcion);
        }
    }
}
