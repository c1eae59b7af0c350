/*
 * Integration tests for RepositorioCalendarioClasificacion, run against the local database with
 * rows seeded through Db.execute. One test registers a classification calendar, lists it, computes
 * per-product sales and percentage shares for a sucursal over the calendar's dates, then writes a
 * class back and reads it again. Another test traces which tickets and remisiones count toward a
 * product's sales in the period. The third test covers the purchase calendar, which is keyed by
 * provider and date.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioCalendarioClasificacionTests
    {
        [Fact]
        public void registraElCalendarioYGeneraYClasificaLosProductosDeLaSucursal()
        {
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 4402 };
            var repositorio = new RepositorioCalendarioClasificacion();
            var calendario = new CalendarioClasificacion { fechaInicial = new DateTime(2024, 5, 1), fechaFinal = new DateTime(2024, 5, 10), fechaEjecucion = DateTime.Now, maquina = "I4PC",
                fechaCreacion = DateTime.Now, usuarioCreacion = "I4", fechaModificacion = DateTime.Now, usuarioModificacion = "I4", idSucursal = 4402, opcion = 1 };
            // entityAdd returns a positive id, and obtenerUltimaClasificacion then reports this
            // calendar as the latest one.
            long id = repositorio.entityAdd(calendario, TipoConexion.Local);
            Assert.True(id > 0);
            Assert.Equal(id, repositorio.obtenerUltimaClasificacion(TipoConexion.Local).idCalendarioClasificacion);
            // The list starts with a placeholder entry whose id is -1. Each real entry's text
            // begins with its id padded to three digits in brackets.
            var lista = repositorio.entityList().ToList();
            Assert.Equal(-1, lista[0].idCalendarioClasificacion);
            Assert.StartsWith(string.Format("[{0:000}] - [", id), lista.Single(x => x.idCalendarioClasificacion == id).textoClasificacion);

            Db.execute("insert into producto (idProducto, codigoInterno, precioVenta) values (44000000000001001, 'I4CL1', 10), (44000000000001002, 'I4CL2', 10)");
            Db.execute("insert into producto_sucursal (idProducto, idSucursal) values (44000000000001001, 4402), (44000000000001002, 4402)");
            // A single ticket inside the calendar range sells 10 units for 100 of the first
            // product and 30 units for 300 of the second.
            Db.execute("insert into ticket (idTicket, identificador, consecutivo, idSucursal, fechaCreacion) values (44000000000001101, 1, 1, 4402, '2024-05-03')");
            Db.execute("insert into producto_ticket (idTicket, idProducto, cantidad, total) values (44000000000001101, 44000000000001001, 10, 100), (44000000000001101, 44000000000001002, 30, 300)");
            // Rows come ordered by sales, highest first, so I4CL2 leads. Its share is 300 out of a
            // total of 400, which is 75.
            DataTable renglones = repositorio.procesarInformacion(calendario, TipoConexion.Local);
            Assert.Equal(new[] { "I4CL2", "I4CL1" }, renglones.Rows.Cast<DataRow>().Select(r => r["codigoInterno"].ToString()));
            Assert.Equal(300.0, Convert.ToDouble(renglones.Rows[0]["venta"]));
            Assert.Equal(75.0, Convert.ToDouble(renglones.Rows[0]["porcentaje"]));

            int idRenglon = Convert.ToInt32(renglones.Rows[0]["idProductoClasificacion"]);
            // Writing the class reports two affected rows, and the class lands in
            // producto_sucursal for that product and sucursal.
            Assert.Equal(2, repositorio.actualizarClasificacionPorcentaje(75, idRenglon, "A", 44000000000001002, 4402, TipoConexion.Local));
            Assert.Equal("A", Db.scalar("select clasificacion from producto_sucursal where idProducto=44000000000001002 and idSucursal=4402"));
            // Option 2 returns the saved classification instead of recomputing it.
            calendario.opcion = 2;
            Assert.Equal("A", repositorio.procesarInformacion(calendario, TipoConexion.Local).Rows[0]["clasificacion"]);
            // A sucursal with no products or sales gives null rather than an empty table.
            calendario.idSucursal = 4403;
            Assert.Null(repositorio.procesarInformacion(calendario, TipoConexion.Local));
        }

        [Fact]
        public void laVentaDelPeriodoDecideLaClasificacion()
        {
            Db.execute("insert into producto (idProducto, codigoInterno, precioVenta) values (44000000000001003, 'I16MAYO', 10), (44000000000001004, 'I16JUNIO', 1)");
            Db.execute("insert into producto_sucursal (idProducto, idSucursal, promedioVentaDiario) values (44000000000001003, 4404, 0), (44000000000001004, 4404, 100)");
            // Two tickets fall in May: one with estatus 1 and one with estatus 4. A third ticket,
            // with estatus 1, falls in June.
            Db.execute("insert into ticket (idTicket, identificador, consecutivo, idSucursal, estatus, fechaCreacion) values (44000000000001103, 1, 1, 4404, 1, '2024-05-04'), (44000000000001104, 1, 2, 4404, 1, '2024-06-04'), (44000000000001105, 1, 3, 4404, 4, '2024-05-05')");
            Db.execute("insert into producto_ticket (idTicket, idProducto, cantidad, total) values (44000000000001103, 44000000000001003, 5, 50), (44000000000001104, 44000000000001004, 100, 100), (44000000000001105, 44000000000001004, 100, 100)");
            // Both remisiones fall in May, but only the first is in sucursal 4404.
            Db.execute("insert into remision (idRemision, idSucursal, estatus, fechaCreacion) values (44000000000001106, 4404, 3, '2024-05-06'), (44000000000001107, 4405, 3, '2024-05-06')");
            Db.execute("insert into producto_remision (idRemision, idProducto, cantidad, total) values (44000000000001106, 44000000000001003, 1, 10), (44000000000001107, 44000000000001004, 100, 100)");
            var mayo = new CalendarioClasificacion { idCalendarioClasificacion = 16, fechaInicial = new DateTime(2024, 5, 1), fechaFinal = new DateTime(2024, 5, 31), idSucursal = 4404, opcion = 1 };
            var renglones = new RepositorioCalendarioClasificacion().procesarInformacion(mayo, TipoConexion.Local).Rows.Cast<DataRow>();
            // I16MAYO gets 60: its ticket adds 50 and its remision in the same sucursal adds 10.
            // I16JUNIO gets 0 because its June ticket is outside the range, its estatus-4 ticket
            // is not counted, and its remision is in another sucursal. It is still listed, and its
            // promedioVentaDiario of 100 does not count as sales.
            Assert.Equal(new[] { "I16MAYO:60", "I16JUNIO:0" }, renglones.Select(r => r["codigoInterno"] + ":" + r["venta"]));
        }

        [Fact]
        public void calendarioDeComprasSinRepetirProveedorEnLaFecha()
        {
            Db.execute("insert into proveedor (idProveedor, idPersona) values (4451, 4451)");
            // The provider's name comes from persona, reached through idPersona.
            Db.execute("insert into persona (idPersona, nombre) values (4451, 'I4 ACEROS')");
            var repositorio = new RepositorioCalendarioClasificacion();
            var compra = new CalendarioCompras { fechaCompra = new DateTime(2031, 6, 3), proveedor = new Proveedor { idProveedor = 4451 }, usuarioCreacion = "I4", usuarioModificacion = "I4" };
            // The first save returns 1. Saving the same provider on the same date again returns -1
            // instead of adding a second row.
            Assert.Equal(1, repositorio.guardarCalendarioCompras(compra, TipoConexion.Local));
            Assert.Equal(-1, repositorio.guardarCalendarioCompras(compra, TipoConexion.Local));

            // Asking with any day of June returns the entries of that month; the provider id comes
            // back as a string. A month without entries gives null.
            var delMes = repositorio.listaCalendarioCompras(new CalendarioCompras { fechaCompra = new DateTime(2031, 6, 20) }, TipoConexion.Local);
            var registrada = delMes.Single(x => x.idProveedor == "4451");
            Assert.Equal("I4 ACEROS", registrada.nombreProveedor);
            Assert.Null(repositorio.listaCalendarioCompras(new CalendarioCompras { fechaCompra = new DateTime(2031, 7, 3) }, TipoConexion.Local));

            // registrada carries its stored id, so this save moves the entry to a new date and
            // returns 1.
            registrada.fechaCompra = new DateTime(2031, 6, 4);
            registrada.usuarioModificacion = "I4";
            Assert.Equal(1, repositorio.guardarCalendarioCompras(registrada, TipoConexion.Local));
            Assert.Equal(new DateTime(2031, 6, 4), repositorio.obtenerCalendarioCompras(registrada, TipoConexion.Local).fechaCompra);
            // proveedorCompras returns a DataTable named "proveedorCompras" with one row for this
            // entry.
            var proveedores = repositorio.proveedorCompras(registrada, TipoConexion.Local);
            Assert.Equal("proveedorCompras", proveedores.TableName);
            Assert.Equal(1, proveedores.Rows.Count);
            // After deletion, obtenerCalendarioCompras gives null.
            Assert.Equal(1, repositorio.eliminarCalendarioCompras(registrada, TipoConexion.Local));
            Assert.Null(repositorio.obtenerCalendarioCompras(registrada, TipoConexion.Local));
        }
    }
}
