/*
 * Integration tests for RepositorioAdquisicionEmpleado on the LOCAL connection. The helper builds
 * an active charge of 150.5 for employee 3001 with one product line, and the tests change only the
 * concept code. One test saves an acquisition, reads it back, lists it and cancels it. The other
 * shows that with concept "15" the product lines are not stored.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioAdquisicionEmpleadoTests
    {
        /// <summary>
        /// The single product line is 2 at 75.25, which matches the 150.5 monto. The first test
        /// inserts this product id into producto so that its description can be read back.
        /// </summary>
        static AdquisicionEmpleado adquisicion(string concepto) => new AdquisicionEmpleado
        {
            idEmpleado = 3001, codigoConcepto = concepto, monto = 150.5, fecha = DateTime.Today, sucursal = new Sucursal { idSucursal = 3001 },
            estatus = EstatusAdquisicion.ACTIVO, tipo = TipoMovimientoFinanciero.Cargo, comentarios = "I3", periodos = PeriodoSemanas.UNA,
            usuarioCreacion = "I3", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "I3",
            productosAdquisicion = new List<ProductoAdquisicion> { new ProductoAdquisicion { idProducto = 33000000000000001, cantidad = 2, precio = 75.25, importe = 150.5 } }
        };

        [Fact]
        public void altaConProductosConsultaYCancelacion()
        {
            Db.execute("insert into producto (idProducto, codigoInterno, descripcion) values (33000000000000001, 'I3ADQ', 'I3 MARTILLO')");
            var repositorio = new RepositorioAdquisicionEmpleado();
            // The returned id is expected to begin with "28".
            long id = repositorio.entityAdd(adquisicion("16"), TipoConexion.LOCAL);
            Assert.StartsWith("28", id.ToString());

            var guardada = repositorio.buscarAdquisicionPorId(id, TipoConexion.LOCAL);
            Assert.Equal(150.5, guardada.monto);
            Assert.True(guardada.consecutivo > 0);
            // The saved line comes back with its description taken from producto, since the entity
            // passed in carries none.
            var producto = Assert.Single(guardada.productosAdquisicion);
            Assert.Equal("I3 MARTILLO", producto.descripcion);
            Assert.Equal(75.25, producto.precio);
            Assert.Contains(repositorio.listadoAdquisicion(3001, EstatusAdquisicion.ACTIVO, TipoConexion.LOCAL), x => x.idAdquisicionEmpleado == id);

            // Cancelling goes through entityUpdate, which returns the same id. Afterwards the row
            // leaves the ACTIVO list and appears under CANCELADO with its comentariosEstatus.
            guardada.estatus = EstatusAdquisicion.CANCELADO;
            guardada.comentariosEstatus = "SIN FONDOS";
            Assert.Equal(id, repositorio.entityUpdate(guardada, TipoConexion.LOCAL));
            Assert.DoesNotContain(repositorio.listadoAdquisicion(3001, EstatusAdquisicion.ACTIVO, TipoConexion.LOCAL), x => x.idAdquisicionEmpleado == id);
            Assert.Equal("SIN FONDOS", repositorio.listadoAdquisicion(3001, EstatusAdquisicion.CANCELADO, TipoConexion.LOCAL).Single(x => x.idAdquisicionEmpleado == id).comentariosEstatus);
        }

        [Fact]
        public void soloElConcepto16GuardaProductos()
        {
            var repositorio = new RepositorioAdquisicionEmpleado();
            // Concept "15" saves without products, and reading it back gives a null list rather
            // than an empty one.
            long id = repositorio.entityAdd(adquisicion("15"), TipoConexion.LOCAL);
            Assert.Null(repositorio.buscarAdquisicionPorId(id, TipoConexion.LOCAL).productosAdquisicion);
        }
    }
}
