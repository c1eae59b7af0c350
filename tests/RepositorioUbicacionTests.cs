/*
 * Tests the ubicacion repository: adding with a generated or a given id, reading by id, updating,
 * checking whether a location key exists in a sucursal, and the catalog and list views. The list
 * also holds an entry for a product classification in use, which the second test creates by
 * inserting a class A product.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioUbicacionTests
    {
        [Fact]
        public void agregaConIdGeneradoBuscaActualizaYValidaLaClave()
        {
            var repositorio = new RepositorioUbicacion();
            var ubicacion = new Ubicacion { claveUbicacion = "I4-A1", descripcion = "I4 ANAQUEL", estatus = EstatusEntidad.Activo, sucursal = new Sucursal { idSucursal = 4401 } };
            // With no id and this connection type, an id is generated and checked only by its
            // leading "16".
            long id = repositorio.entityAdd(ubicacion, TipoConexion.ProduccionAsMelvara);
            Assert.StartsWith("16", id.ToString());

            var leida = repositorio.ubicacionPorId(id, TipoConexion.Local);
            Assert.Equal("I4-A1", leida.claveUbicacion);
            Assert.Equal(4401, leida.sucursal.idSucursal);

            leida.descripcion = "I4 ANAQUEL 2";
            leida.estatus = EstatusEntidad.Inactivo;
            Assert.Equal(id, repositorio.entityUpdate(leida, TipoConexion.Local));
            Assert.Equal(EstatusEntidad.Inactivo, repositorio.ubicacionPorId(id, TipoConexion.Local).estatus);

            // The key check ignores case (i4-a1 matches I4-A1) but is limited to the given
            // sucursal.
            Assert.True(repositorio.validarClaveExistente("i4-a1", 4401, TipoConexion.Local));
            Assert.False(repositorio.validarClaveExistente("I4-A1", 4402, TipoConexion.Local));

            var combo = repositorio.catalogo(true).ToList();
            Assert.Equal(-1, combo[0].idUbicacion);
            // Catalog entries display as [clave] - descripcion, after the -1 placeholder.
            Assert.Contains(combo, x => x.idUbicacion == id && x.textMostrar == "[I4-A1] - I4 ANAQUEL 2");
        }

        [Fact]
        public void conIdDadoNoLoGeneraYLaListaIncluyeLasClasificacionesAyBDeProductos()
        {
            var repositorio = new RepositorioUbicacion();
            var ubicacion = new Ubicacion { idUbicacion = 4402, claveUbicacion = "I4-B1", descripcion = "I4 PISO", estatus = EstatusEntidad.Activo, sucursal = new Sucursal { idSucursal = 4401 } };
            // With an id supplied on a local connection, entityAdd keeps that id and returns it.
            Assert.Equal(4402, repositorio.entityAdd(ubicacion, TipoConexion.Local));
            Assert.Null(repositorio.ubicacionPorId(4499, TipoConexion.Local));

            Db.execute("insert into producto (idProducto, codigoInterno, descripcion, clasificacion, estatus) values (44000000000000101, 'I4UB', 'I4 PRODUCTO A', 'A', 1)");
            var lista = repositorio.entityList().ToList();
            // The class A product adds a list entry with idUbicacion 0, clave A and descripcion
            // PROD [A].
            Assert.Contains(lista, x => x.idUbicacion == 0 && x.claveUbicacion == "A" && x.descripcion == "PROD [A]");
            Assert.Contains(lista, x => x.idUbicacion == 4402 && x.sucursal.idSucursal == 4401);
        }
    }
}
