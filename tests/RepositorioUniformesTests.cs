/*
 * Tests the uniform catalog repository. Whether entityAdd generates an id or keeps the given one
 * depends on the connection type, and reads by code and by id bring in the linked product's code.
 * The static constructor deletes the two test codes and inserts the linked product if absent.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioUniformesTests
    {
        private readonly RepositorioUniformes repositorio = new RepositorioUniformes();

        static RepositorioUniformesTests()
        {
            Db.execute("delete from uniforme where codigo in ('I6-CAMISA','I6-GORRA')"); // las filas de una corrida anterior
            Db.execute("insert ignore into producto (idProducto,codigoInterno,descripcion) values (660011,'I6-UNI','UNIFORME I6')");
        }

        [Fact]
        public void uniformeSeAgregaConIdGeneradoSeActualizaYSeBuscaPorCodigoEId()
        {
            var uniforme = new Uniforme { codigo = "i6-camisa", descripcion = "camisa i6", costo = 150, estatus = EstatusEntidad.Activo, idProducto = 660011, existencia = 5,
                usuarioCreacion = "I6", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now };
            // On the general connection the id is generated, so only a positive value is checked.
            long id = repositorio.entityAdd(uniforme, TipoConexion.general);
            Assert.True(id > 0);

            // The upper-case code finds a uniform saved as i6-camisa, so the code is stored
            // upper-cased, like the description.
            var leido = repositorio.uniformePorCodigo("I6-CAMISA", TipoConexion.Local);
            Assert.Equal(id, leido.idUniforme);
            Assert.Equal("CAMISA I6", leido.descripcion);
            // codigoProducto is the codigoInterno of product 660011.
            Assert.Equal("I6-UNI", leido.codigoProducto);

            leido.existencia = 8;
            leido.estatus = EstatusEntidad.Inactivo;
            Assert.Equal(id, repositorio.entityUpdate(leido, TipoConexion.Local));
            leido = repositorio.uniformePorId(id, TipoConexion.Local);
            Assert.Equal(8, leido.existencia);
            Assert.Equal(EstatusEntidad.Inactivo, leido.estatus);

            var catalogo = repositorio.catalogo(true).ToList();
            Assert.Equal("SELECCIONE...", catalogo[0].descripcion);
            Assert.Contains(catalogo, x => x.idUniforme == id && x.codigo == "I6-CAMISA");
            // catalogo(false) leaves out the -1 placeholder that catalogo(true) puts first.
            Assert.DoesNotContain(repositorio.catalogo(false), x => x.idUniforme == -1);
        }

        [Fact]
        public void fueraDeLaConexionGeneralSeGuardaConElIdRecibido()
        {
            var uniforme = new Uniforme { idUniforme = 6600099, codigo = "I6-GORRA", descripcion = "GORRA", idProducto = 0, fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now };
            // On the Local connection the given id 6600099 is kept and returned.
            Assert.Equal(6600099, repositorio.entityAdd(uniforme, TipoConexion.Local));
            // With idProducto 0, codigoProducto reads back empty rather than null.
            Assert.Equal("", repositorio.uniformePorId(6600099, TipoConexion.Local).codigoProducto);
            // An unknown code returns null.
            Assert.Null(repositorio.uniformePorCodigo("I6-NO-EXISTE", TipoConexion.Local));
        }
    }
}
