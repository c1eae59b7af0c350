/*
 * Checks that the payment-method list reads the minimum amount and commission as fractional
 * numbers and maps requiereReferencia 1 and 0 to true and false.
 */
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioFormaPagoTests
    {
        [Fact]
        public void entityListLeeMontosYSiRequiereReferencia()
        {
            // The two rows cover both requiereReferencia values and non-integer amounts.
            Db.execute("insert into forma_pago (idFormaPago,descripcion,cantidadMinima,comision,requiereReferencia) values (3001,'TARJETA I3',50.5,2.5,1),(3002,'EFECTIVO I3',0,0,0)");
            var formas = new RepositorioFormaPago().entityList().ToList();
            var tarjeta = formas.Single(x => x.idFormaPago == 3001);
            Assert.Equal("TARJETA I3", tarjeta.descripcion);
            Assert.Equal(50.5, tarjeta.cantidadMinima);
            Assert.Equal(2.5, tarjeta.comision);
            Assert.True(tarjeta.requiereReferencia);
            Assert.False(formas.Single(x => x.idFormaPago == 3002).requiereReferencia);
        }
    }
}
