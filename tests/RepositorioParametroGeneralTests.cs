/*
 * Checks that an entityUpdate carrying only id and estatus activates a general parameter without
 * clearing its description, and that parametrosActivos then lists its code.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioParametroGeneralTests
    {
        [Fact]
        public void actualizarEstatusCambiaLosParametrosActivos()
        {
            Db.execute("insert into parametro_general (id,codigo,descripcion,estatus) values (3001,'I3_PARAM','PARAMETRO I3',0)");
            var repositorio = new RepositorioParametroGeneral();
            Assert.False(repositorio.entityList().Single(x => x.id == 3001).estatus);
            Assert.DoesNotContain("I3_PARAM", repositorio.parametrosActivos());

            // One row is affected, and the reload still shows "PARAMETRO I3" although the update
            // object carried no description.
            Assert.Equal(1, repositorio.entityUpdate(new ParametroGeneral { id = 3001, estatus = true }, TipoConexion.Local));
            var parametro = repositorio.entityList().Single(x => x.id == 3001);
            Assert.True(parametro.estatus);
            Assert.Equal("PARAMETRO I3", parametro.descripcion);
            Assert.Contains("I3_PARAM", repositorio.parametrosActivos());
        }
    }
}
