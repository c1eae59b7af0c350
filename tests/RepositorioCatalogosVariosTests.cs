/*
 * Checks that the adquisicion catalog for empleados puts a SELECCIONE... row with id -1 first only
 * when asked for the combo form. Without the combo flag it returns only stored rows, such as the
 * inserted 3001 with its description.
 */
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioCatalogosVariosTests
    {
        [Fact]
        public void catalogoAdquisicionAgregaSeleccioneSoloEnCombo()
        {
            Db.execute("insert into catalogo_adquisicion (idCatalogoAdquisicion,codigo,descripcion,tipo,estatus) values (3001,'I3','ADQ I3','T',1)");
            var repositorio = new RepositorioCatalogosVarios();
            var combo = repositorio.catalogoAquisicionEmpleados(true).ToList();
            Assert.Equal(-1, combo[0].idCatalogoAdquisicion);
            Assert.Equal("SELECCIONE...", combo[0].descripcion);
            var lista = repositorio.catalogoAquisicionEmpleados(false).ToList();
            Assert.DoesNotContain(lista, x => x.idCatalogoAdquisicion == -1);
            Assert.Equal("ADQ I3", lista.Single(x => x.idCatalogoAdquisicion == 3001).descripcion);
        }
    }
}
