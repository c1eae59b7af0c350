/*
 * Integration tests for RepositorioAjustesTaller that check how workshop orders and internal use
 * change refaccion.existencia and what they log in ajustes_taller. The constructor sets the
 * session branch to 55 before each test, and the refaccion helper inserts a spare part with a
 * given stock. One test follows a filled order and then the removal of filled quantities. The
 * other covers parts used in the workshop and internal use together with its return.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioAjustesTallerTests
    {
        private readonly RepositorioAjustesTaller repositorio = new RepositorioAjustesTaller();

        public RepositorioAjustesTallerTests()
        {
            // xUnit runs this constructor for every test, so the session branch is 55 each time.
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 55 };
        }

        private static double existencia(long idRefaccion) => Convert.ToDouble(Db.scalar("select existencia from refaccion where idRefaccion=" + idRefaccion));

        private static void refaccion(long idRefaccion, double existencia) =>
            Db.execute(string.Format("insert into refaccion (idRefaccion,codigo,existencia,fechaCreacion,fechaModificacion) values ({0},'T{0}',{1},now(),now())", idRefaccion, existencia));

        [Fact]
        public void ordenSurtidaMeteLoSurtidoYQuitarSurtidoLoSaca()
        {
            // Part 5501 starts at 3. Part 5502 has no refaccion row, and its order line carries
            // estatusProducto T.
            refaccion(5501, 3);
            Db.execute("insert into producto_orden (idProductoOrden,idOrden,idProducto,cantidadSolicitada,cantidadSurtida) values (55001,5500,5501,10,0),(55002,5500,5502,10,0)");
            var surtido = new ProductoOrden { idProductoOrden = 55001, idProducto = 5501, cantidadSurtida = 4, cantidadVenta = 1, idSucursal = 55 };
            var orden = new Orden { idOrden = 5500, consecutivo = 12, sucursal = new Sucursal { idSucursal = 55 },
                productosSurtidosOrden = new List<ProductoOrden> { surtido, new ProductoOrden { idProductoOrden = 55002, idProducto = 5502, cantidadSurtida = 4, estatusProducto = EstatusProductoOrden.T } } };
            // Filling 4 raises 5501 from 3 to 7, and the log row keeps 3 as cantidadAnterior. The
            // T line writes nothing to ajustes_taller.
            repositorio.guardarMovimientosOrdenSurtida(orden, TipoConexion.Local);
            Assert.Equal(7, existencia(5501));
            Assert.Equal(3.0, Db.scalar("select cantidadAnterior from ajustes_taller where idRefaccion=5501 and consecutivo=1"));
            Assert.Equal(0L, Convert.ToInt64(Db.scalar("select count(*) from ajustes_taller where idRefaccion=5502")));

            // Before the removal, the stored cantidadSurtida is set to 4 and the entity's to 6.
            // The stock then drops from 7 to 5, a difference of 2, which matches 6 − 4.
            Db.execute("update producto_orden set cantidadSurtida=4 where idProductoOrden=55001");
            surtido.cantidadSurtida = 6;
            orden.productosOrden = new List<ProductoOrden> { surtido };
            repositorio.guardarMovimientosOrdenQuitarSurtidoTaller(orden, TipoConexion.Local);
            Assert.Equal(5, existencia(5501));
        }

        [Fact]
        public void enTallerSacaSoloLasRefaccionesQueSeConsideranYLaDevolucionLasRegresa()
        {
            refaccion(5503, 10);
            refaccion(5504, 10);
            var enTaller = new OrdenTallerEnTaller { refacciones = new List<RefaccionEnTaller> { new RefaccionEnTaller { idRefaccion = 5503, cantidad = 2, considerar = 1 },
                                                                                               new RefaccionEnTaller { idRefaccion = 5504, cantidad = 2, considerar = 0 } } };
            // Only refacciones with considerar 1 are taken out: 5503 drops from 10 to 8 while 5504
            // stays at 10.
            repositorio.guardarMovimientosEnTaller(enTaller, new OrdenTaller { idOrdenTaller = 1, consecutivo = 3 }, TipoConexion.Local);
            Assert.Equal(8, existencia(5503));
            Assert.Equal(10, existencia(5504));

            var usoInterno = new UsoInterno { idUsoInterno = 1, consecutivo = 4, productosUsoInterno = new List<ProductoUsoInterno> { new ProductoUsoInterno { idProducto = 5503, cantidad = 3 } } };
            // Internal use takes 3, from 8 to 5. The same call after switching to DEVOLUCION puts
            // them back, from 5 to 8.
            repositorio.guardarMovimientosEnTaller(usoInterno, TipoConexion.Local);
            Assert.Equal(5, existencia(5503));
            usoInterno.estatus = EstatusUsoInterno.DEVOLUCION;
            repositorio.guardarMovimientosEnTaller(usoInterno, TipoConexion.Local);
            Assert.Equal(8, existencia(5503));
            // After these calls, the highest consecutivo logged under movement 40 for branch 55 is
            // expected to be 3.
            Assert.Equal(3L, Convert.ToInt64(Db.scalar("select max(consecutivo) from ajustes_taller where idSucursal=55 and idCatalogoMovimiento=40")));
        }
    }
}
