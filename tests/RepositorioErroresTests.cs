/*
 * Checks that RepositorioErrores.entityAdd on the Errores connection returns 1 and stores the
 * machine and environment. It also fills fecha, although the Error object does not set one.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioErroresTests
    {
        [Fact]
        public void entityAddEscribeEnLaConexionDeErrores()
        {
            var error = new Error { mensaje = "FALLA I3", idSucursal = 3001, maquina = "CAJA1", ambiente = "pruebas" };
            Assert.Equal(1, new RepositorioErrores().entityAdd(error, TipoConexion.Errores));
            Assert.Equal("CAJA1|pruebas", Db.scalar("select concat(maquina,'|',ambiente) from errores where mensaje='FALLA I3' and idSucursal=3001 and fecha is not null"));
        }
    }
}
