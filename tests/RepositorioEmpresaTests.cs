/*
 * Checks that RepositorioEmpresa.catalogo(false) returns a company inserted directly with id 3001,
 * with its description read back unchanged.
 */
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioEmpresaTests
    {
        [Fact]
        public void catalogoDevuelveLasEmpresas()
        {
            Db.execute("insert into empresa (idEmpresa,descripcion) values (3001,'EMPRESA I3')");
            var empresa = new RepositorioEmpresa().catalogo(false).Single(x => x.idEmpresa == 3001);
            Assert.Equal("EMPRESA I3", empresa.descripcion);
        }
    }
}
