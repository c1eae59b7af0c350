/*
 * Adds a product line, changes its description and status, and checks the catalog. With true, the
 * first entry is the -1 entry and the updated line is present; with false, no -1 entry appears.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioLineaTests
    {
        [Fact]
        public void agregaActualizaYListaLineas()
        {
            var repositorio = new RepositorioLinea();
            Assert.Equal(1, repositorio.entityAdd(new Linea { descripcion = "I4 LINEA", estatus = EstatusEntidad.Activo }, TipoConexion.Local));
            var linea = repositorio.entityList().Single(x => x.descripcion == "I4 LINEA");
            Assert.Equal(EstatusEntidad.Activo, linea.estatus);

            linea.descripcion = "I4 LINEA MOD";
            linea.estatus = EstatusEntidad.Inactivo;
            Assert.Equal(1, repositorio.entityUpdate(linea, TipoConexion.Local));
            // The line is still returned by entityList after it becomes Inactivo, and
            // catalogo(true) lists it under its new description.
            Assert.Equal(EstatusEntidad.Inactivo, repositorio.entityList().Single(x => x.idLinea == linea.idLinea).estatus);

            var combo = repositorio.catalogo(true).ToList();
            Assert.Equal(-1, combo[0].idLinea);
            Assert.Contains(combo, x => x.idLinea == linea.idLinea && x.descripcion == "I4 LINEA MOD");
            Assert.DoesNotContain(repositorio.catalogo(false), x => x.idLinea == -1);
        }
    }
}
