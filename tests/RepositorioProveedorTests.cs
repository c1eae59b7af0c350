/*
 * Tests RepositorioProveedor: adding suppliers with a generated or given id, reading and updating
 * them, the combo catalog and its export, and listing a supplier's products. nuevo builds a
 * supplier tied to person 4401, which the first test inserts. The combo shows the person's full
 * name and the enum values as text. productosProveedor returns a list or a DataTable depending on
 * its flag.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioProveedorTests
    {
        /// <summary>
        /// Area -1 is a value the second test expects to show as an empty string in the catalog.
        /// </summary>
        static Proveedor nuevo() => new Proveedor
        {
            persona = new Persona { idPersona = 4401 }, telefono = "5550001", telefono2 = "", observaciones = "sin obs", contacto = "juan",
            fax = "", condicion = "contado", correo = "I4@PROV.MX", contactoCompra = "ana", contactoPago = "luis", metodoEnvio = (MetodoEntrega)1,
            estatus = EstatusEntidad.Activo, usuarioCreacion = "I4", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "I4",
            diasEntrega = 3, area = (AreaProveedor)(-1), modoContacto = (ModoContactoProveedor)2, metodoSurtido = (MetodoSurtido)1, formaPago = (FormaPagoProveedor)1
        };

        [Fact]
        public void agregaConIdGeneradoBuscaActualizaYListaProveedores()
        {
            Db.execute("insert into persona (idPersona, nombre, apellidoPaterno, apellidoMaterno) values (4401, 'I4', 'PROVEEDOR', 'UNO')");
            var repositorio = new RepositorioProveedor();
            // The test expects a generated supplier id to begin with "12".
            long id = repositorio.entityAdd(nuevo(), TipoConexion.mysql);
            Assert.StartsWith("12", id.ToString());

            var proveedor = repositorio.proveedorPorId(id, TipoConexion.mysql);
            // Text fields are stored in upper case, except correo, which reads back in lower case.
            Assert.Equal("SIN OBS", proveedor.observaciones);
            Assert.Equal("i4@prov.mx", proveedor.correo);
            Assert.Equal(3, proveedor.diasEntrega);
            Assert.Equal(2, (int)proveedor.modoContacto);

            proveedor.contacto = "pedro";
            proveedor.area = (AreaProveedor)1;
            // entityUpdate returns the supplier id.
            Assert.Equal(id, repositorio.entityUpdate(proveedor, TipoConexion.mysql));
            Assert.Equal("PEDRO", repositorio.proveedorPorId(id, TipoConexion.mysql).contacto);

            var combo = repositorio.catalogo(true).ToList();
            // The combo starts with a placeholder whose id is -1.
            Assert.Equal(-1, combo[0].idProveedor);
            var item = combo.Single(x => x.idProveedor == id);
            // The supplier's name is built from the person's nombre and both surnames.
            Assert.Equal("I4 PROVEEDOR UNO", item.proveedor);
            // Area and contact mode come back as the enum's number in text, "1" and "2".
            Assert.Equal("1", item.areaProveedor);
            Assert.Equal("2", item.modoContacto);
            Assert.Contains(repositorio.exportarCatalogo().Rows.Cast<DataRow>(), r => r["idProveedor"].ToString() == id.ToString());
            // An id with no row gives null.
            Assert.Null(repositorio.proveedorPorId(4499, TipoConexion.mysql));
        }

        [Fact]
        public void productosDelProveedorEnListaOEnTablaYAreaSinAsignarVacia()
        {
            var repositorio = new RepositorioProveedor();
            var proveedor = nuevo();
            proveedor.idProveedor = 4402;
            // Contact mode -1, like area -1, comes back as "" in the catalog.
            proveedor.modoContacto = (ModoContactoProveedor)(-1);
            Assert.Equal(4402, repositorio.entityAdd(proveedor, TipoConexion.Local));
            var item = repositorio.catalogo(false).Single(x => x.idProveedor == 4402);
            Assert.Equal("", item.areaProveedor);
            Assert.Equal("", item.modoContacto);

            // With no linked products, the result is null.
            Assert.Null(repositorio.productosProveedor(4402, 4401, false, TipoConexion.Local));
            Db.execute("insert into producto (idProducto, codigoInterno, descripcion) values (44000000000000201, 'I4PV', 'I4 TORNILLO')");
            Db.execute("insert into producto_sucursal (idProducto, idSucursal, existencia) values (44000000000000201, 4401, 7)");
            Db.execute("insert into proveedor_producto (idProveedorProducto, idProducto, idProveedor, idSucursal) values (4401, 44000000000000201, 4402, 4401)");

            // With false, the result is a List of ProveedorProducto; with true, a DataTable. The
            // casts depend on this. Stock 7 comes from the product's row for branch 4401.
            var productos = (List<ProveedorProducto>)repositorio.productosProveedor(4402, 4401, false, TipoConexion.Local);
            Assert.Equal(7, productos.Single().existencia);
            Assert.Equal("I4PV", productos.Single().codigoInterno);
            var tabla = (DataTable)repositorio.productosProveedor(4402, 4401, true, TipoConexion.Local);
            Assert.Equal(1, tabla.Rows.Count);
        }
    }
}
