/*
 * Covers RepositorioDevolucion: saving a return with two product lines, finding it again by
 * identificador plus consecutivo or by folio, checking existence by element kind, counting
 * returned quantities, and cancelling. The static constructor inserts products 5201 and 5202 once
 * per class. nueva sets the static UsuarioLoginCache.sucursalActual to branch 52 before every
 * save, returns the same object on success, and returns null when guardar returns null.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioDevolucionTests
    {
        private readonly RepositorioDevolucion repositorio = new RepositorioDevolucion();

        static RepositorioDevolucionTests()
        {
            // A plain insert, run once per class by the static constructor.
            Db.execute("insert into producto (idProducto,codigoInterno,descripcion,cantidadVenta) values (5201,'D5201','RODILLO',1),(5202,'D5202','CHAROLA',1)");
        }

        /// <summary>
        /// Line totals: 2 of 5201 at 50 is 100, and 1 of 5202 at 50 is 50, which sums to monto 150.
        /// The tests read identificador, consecutivo, folio and consecutivoElemento from the object
        /// after guardar.
        /// </summary>
        private Devolucion nueva(long idElemento, ElementoDevolucion elemento)
        {
            Db.esperarNuevoId();
            // Shared static state, assigned on every call before saving.
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 52 };
            var devolucion = new Devolucion { elemento = elemento, idElemento = idElemento, fechaElemento = DateTime.Today, monto = 150, sucursal = new Sucursal { idSucursal = 52 }, sucursalOrigen = new Sucursal { idSucursal = 52 },
                atiende = "CAJA", motivo = "NO SIRVE", estatusFinanciero = EstatusMovimientoFinanciero.ACTIVO, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now,
                productosDevolucion = new List<ProductoDevolucion> { new ProductoDevolucion { idProducto = 5201, cantidad = 3, cantidadDevolver = 2, precio = 50, importe = 100, total = 100 },
                                                                     new ProductoDevolucion { idProducto = 5202, cantidad = 1, cantidadDevolver = 1, precio = 50, importe = 50, total = 50 } } };
            return repositorio.guardar(devolucion, TipoConexion.Local) == null ? null : devolucion;
        }

        [Fact]
        public void devolucionSeGuardaConSusProductosYSeBuscaPorConsecutivoOFolio()
        {
            var devolucion = nueva(520001, ElementoDevolucion.DEVOLUCION);
            var dto = new DevolucionDTO { identificador = devolucion.identificador, consecutivo = devolucion.consecutivo };
            var leida = repositorio.buscar(dto, TipoConexion.Local);
            Assert.Equal("NO SIRVE", leida.motivo);
            // Descriptions come from the producto rows, in the order the lines were saved.
            Assert.Equal(new[] { "RODILLO", "CHAROLA" }, leida.productosDevolucion.Select(x => x.descripcion));
            Assert.Equal(leida.idDevolucion, repositorio.buscar(new DevolucionDTO { folio = devolucion.folio }, TipoConexion.Local).idDevolucion);
            Assert.True(repositorio.existeDevolucion(ElementoDevolucion.DEVOLUCION, 520001, TipoConexion.Local));
            // Existence depends on both the element kind and the id, so the same id under VENTA is
            // not found.
            Assert.False(repositorio.existeDevolucion(ElementoDevolucion.VENTA, 520001, TipoConexion.Local));
        }

        [Fact]
        public void ventaTomaSuPropioConsecutivoYCancelarQuitaLoDevuelto()
        {
            var devolucion = nueva(520002, ElementoDevolucion.VENTA);
            // A VENTA return receives its own consecutivoElemento.
            Assert.True(devolucion.consecutivoElemento > 0);
            // The result is a DataTable. For product 5201 it holds cantidadDevolver, which is 2,
            // not cantidad 3.
            Assert.Equal(2.0, repositorio.cantidadDevueltaProducto(ElementoDevolucion.VENTA, 520002, TipoConexion.Local).Select("idProducto=5201")[0]["cantidadDevueltaProducto"]);

            devolucion.estatus = EstatusVentas.CANCELADA;
            devolucion.usuarioCancelacion = "JEFE";
            devolucion.fechaCancelacion = DateTime.Now;
            Assert.Equal(EstatusVentas.CANCELADA, repositorio.cancelar(devolucion, TipoConexion.Local).estatus);
            // After cancelling, the count query yields null rather than an empty table.
            Assert.Null(repositorio.cantidadDevueltaProducto(ElementoDevolucion.VENTA, 520002, TipoConexion.Local));

            devolucion.estatusFinanciero = EstatusMovimientoFinanciero.CANCELADO;
            devolucion.usuarioModificacion = "JEFE";
            devolucion.fechaModificacion = DateTime.Now;
            // The financial status changes separately from estatus and is confirmed by reading the
            // return again.
            Assert.Equal(devolucion.idDevolucion, repositorio.cambiarEstatusFinanciero(devolucion, TipoConexion.Local));
            Assert.Equal(EstatusMovimientoFinanciero.CANCELADO, repositorio.buscar(new DevolucionDTO { identificador = devolucion.identificador, consecutivo = devolucion.consecutivo }, TipoConexion.Local).estatusFinanciero);
        }
    }
}
