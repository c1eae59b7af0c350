/*
 * Checks that the country catalogue drops inactive rows and, when asked, places first an entry
 * whose nacionalidad is the text passed in.
 */
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioPaisTests
    {
        [Fact]
        public void catalogoSoloActivosYComboConNacionalidad()
        {
            // Deleting both ids first lets the insert run again without duplicate keys; one row is
            // active and the other has estatus 0.
            Db.execute("delete from pais where idPais in (92501,92502); insert into pais (idPais,descripcion,estatus,nacionalidad,clave) values " +
                "(92501,'I2 PAIS','1','I2 NACIONAL','I2P'),(92502,'I2 PAIS BAJA',0,'X','X')");
            var catalogo = new RepositorioPais().catalogo(true, "Nacionalidad").ToList();

            Assert.Equal("Nacionalidad", catalogo[0].nacionalidad);
            var pais = catalogo.Single(x => x.idPais == 92501);
            Assert.Equal(("I2 PAIS", "I2 NACIONAL", "I2P"), (pais.descripcion, pais.nacionalidad, pais.clave));
            Assert.DoesNotContain(catalogo, x => x.idPais == 92502);
        }
    }
}
