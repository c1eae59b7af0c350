/*
 * Exercises the sublinea repository in one pass against the database. It adds a row on a local
 * connection, finds it by description, updates its status and reads it back by id, then checks the
 * combo catalog built from the same rows. Each step depends on the row the first step created.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioSublineaTests
    {
        [Fact]
        public void agregaActualizaYListaSublineas()
        {
            var repositorio = new RepositorioSublinea();
            // The add is expected to return 1, so the new id is found by listing rows and matching
            // the description. Single throws if another row already has the same description.
            Assert.Equal(1, repositorio.entityAdd(new Sublinea { descripcion = "I4 SUBLINEA", estatus = EstatusEntidad.Activo }, TipoConexion.Local));
            var sublinea = repositorio.entityList().Single(x => x.descripcion == "I4 SUBLINEA");
            Assert.Equal(EstatusEntidad.Activo, sublinea.estatus);

            sublinea.estatus = EstatusEntidad.Inactivo;
            Assert.Equal(1, repositorio.entityUpdate(sublinea, TipoConexion.Local));
            Assert.Equal(EstatusEntidad.Inactivo, repositorio.entityList().Single(x => x.idSublinea == sublinea.idSublinea).estatus);

            // catalogo(true) puts a SELECCIONE... placeholder first, ahead of the real rows.
            var combo = repositorio.catalogo(true).ToList();
            Assert.Equal("SELECCIONE...", combo[0].descripcion);
            Assert.Contains(combo, x => x.idSublinea == sublinea.idSublinea);
        }
    }
}
