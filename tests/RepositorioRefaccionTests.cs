/*
 * Tests RepositorioRefaccion: saving spare parts and reading them by id and in the catalog, part
 * categories, the duplicate-code check, and the parts attached to a truck service. Each test
 * creates its own part through nuevaRefaccion, which the other calls then use by idRefaccion.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioRefaccionTests
    {
        private readonly RepositorioRefaccion repositorio = new RepositorioRefaccion();

        /// <summary>
        /// Category 0 is passed by the tests that do not need a category. entityAdd must set
        /// idRefaccion on the object, because the tests look the part up by it.
        /// </summary>
        private Refaccion nuevaRefaccion(string codigo, int idCategoria)
        {
            Db.esperarNuevoId();
            var refaccion = new Refaccion { codigo = codigo, descripcion = "FILTRO " + codigo, precio = 80, usos = "MOTOR", existencia = 3, zona = "A1", estatus = EstatusEntidad.Activo,
                unidadCompra = new UnidadCompra { idUnidadCompra = 1 }, proveedor = new Proveedor { idProveedor = 2 }, categoria = new CategoriaRefaccion { idCategoriaRefaccion = idCategoria },
                numeroParte = "NP-" + codigo, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, usuarioModificacion = "TEST", fechaModificacion = DateTime.Now };
            Assert.True(repositorio.entityAdd(refaccion, TipoConexion.CONEXION_LOCAL) > 0);
            return refaccion;
        }

        [Fact]
        public void refaccionSeGuardaYApareceEnElCatalogoConSuCategoria()
        {
            // Category 902 has estatus 0, and the test expects it to be left out of
            // categoriaRefaccion.
            Db.execute("insert into categoria_refaccion (idCategoriaRefaccion,descripcion,estatus) values (901,'filtros',1),(902,'baja',0)");
            var refaccion = nuevaRefaccion("F-901", 901);
            Assert.Equal("NP-F-901", repositorio.refaccionPorId(refaccion.idRefaccion, TipoConexion.Local).numeroParte);
            // The catalog shows the category description as stored ("filtros"), while
            // categoriaRefaccion returns it in upper case.
            Assert.Equal("filtros", repositorio.catalogo(false).Single(x => x.idRefaccion == refaccion.idRefaccion).categoriaTmp);
            Assert.Equal("SELECCIONE...", repositorio.catalogo(true)[0].descripcion);
            Assert.Contains(repositorio.categoriaRefaccion(), x => x.descripcion == "FILTROS");
            Assert.DoesNotContain(repositorio.categoriaRefaccion(), x => x.idCategoriaRefaccion == 902);

            refaccion.precio = 95;
            repositorio.entityUpdate(refaccion, TipoConexion.Local);
            Assert.Equal(95, repositorio.entityList().Single(x => x.idRefaccion == refaccion.idRefaccion).precio);
            // For id 1 the test expects an empty object with idRefaccion 0, not null.
            Assert.Equal(0, repositorio.refaccionPorId(1, TipoConexion.Local).idRefaccion);
        }

        [Fact]
        public void codigoExistenteNoCuentaLaMismaRefaccion()
        {
            var refaccion = nuevaRefaccion("F-902", 0);
            // Id 0 stands for a new part, so any part with the code counts. Passing the part's own
            // id excludes it, and an unused code gives false.
            Assert.True(repositorio.validarCodigoExistente("F-902", 0, TipoConexion.Local));
            Assert.False(repositorio.validarCodigoExistente("F-902", refaccion.idRefaccion, TipoConexion.Local));
            Assert.False(repositorio.validarCodigoExistente("F-999", 0, TipoConexion.Local));
        }

        [Fact]
        public void refaccionesDeUnServicioSeAgreganCambianYQuitan()
        {
            var refaccion = nuevaRefaccion("F-903", 0);
            var servicio = new RefaccionServicio { idServicioCamion = 903, idRefaccion = refaccion.idRefaccion, cantidad = 2 };
            // The check is false before the link is saved and true after. guardarRefaccionServicio
            // returns the service id, 903.
            Assert.False(repositorio.validarRefaccionServicio(servicio, TipoConexion.Local));
            Assert.Equal(903, repositorio.guardarRefaccionServicio(servicio, TipoConexion.Local));
            Assert.True(repositorio.validarRefaccionServicio(servicio, TipoConexion.Local));

            servicio = repositorio.refaccionesServicio(903, TipoConexion.Local).Single();
            Assert.Equal("FILTRO F-903", servicio.descripcion);
            servicio.cantidad = 5;
            // Changing the quantity and deleting the link each return 1. After the delete, the
            // service's list is null rather than empty.
            Assert.Equal(1, repositorio.actualizarCantidadServicioRefaccion(servicio, TipoConexion.Local));
            Assert.Equal(5, repositorio.refaccionesServicio(903, TipoConexion.Local).Single().cantidad);
            Assert.Equal(1, repositorio.eliminarServicioRefaccion(servicio, TipoConexion.Local));
            Assert.Null(repositorio.refaccionesServicio(903, TipoConexion.Local));
        }
    }
}
