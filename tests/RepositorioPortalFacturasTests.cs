/*
 * Tests the invoicing portal repository against seeded factura_portal rows. It covers reading a
 * branch's entries by status, storing product lines for an entry, updating comments and status,
 * and saving a batch of new entries numbered from the branch's folio row. buscarProgramacion is
 * the read path for every check, filtered by branch and status. The tests use EstatusCfdi.ninguno
 * to read entries that are in different statuses.
 */
using Common.Contpaqi;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioPortalFacturasTests
    {
        [Fact]
        public void elementoDelPortalSeProcesaConSusProductosYComentarios()
        {
            Db.execute("insert into factura_portal (idFacturaPortal,codigoFacturacion,idDatosFiscales,idSucursal,total,comentarios,estatus,tipoElemento,contacto) values (9120001,'CF-I12-1',5,91201,150.5,'',0,1,'portal@i12')");
            var repositorio = new RepositorioPortalFacturas();
            // The seeded row is read back as a pending Remision entry carrying its code and
            // contact.
            var elemento = repositorio.buscarProgramacion(91201, EstatusCfdi.Pendiente, TipoConexion.Local).Single();
            Assert.Equal("CF-I12-1", elemento.codigoFacturacion);
            Assert.Equal("portal@i12", elemento.contacto);
            Assert.Equal(TipoElemento.Remision, elemento.tipoElemento);
            // When no entry matches the status, the result is null rather than an empty list.
            Assert.Null(repositorio.buscarProgramacion(91201, EstatusCfdi.Timbrada, TipoConexion.Local));

            elemento.idElemento = 777;
            elemento.consecutivoElemento = 12;
            elemento.fechaElemento = new DateTime(2024, 5, 6);
            elemento.usuarioCreacion = "I12";
            var productos = new List<ProductoContpaqi>
            {
                new ProductoContpaqi { idProducto = 1, codigoProducto = "P'1", codigoUnidadBase = "KG", unidades = 2.5, precio = 10, fechaAltaProducto = new DateTime(2020, 1, 1) },
                new ProductoContpaqi { idProducto = 2, codigoProducto = "P2", unidades = 1, precio = 130.5 }
            };
            // The element's id, consecutive, date and product lines are stored; the apostrophe in
            // "P'1" reads back intact, and each line is linked to idFacturaPortal 9120001.
            repositorio.procesarInformacionElemento(elemento, productos, TipoConexion.Local);
            var guardados = repositorio.productosProgramacion(elemento, TipoConexion.Local);
            Assert.Equal(new[] { "P'1", "P2" }, guardados.Select(x => x.codigoProducto));
            Assert.Equal(2.5, guardados[0].unidades);
            Assert.Equal(9120001, guardados[0].idFacturaPortal);
            Assert.Equal(777, repositorio.buscarProgramacion(91201, EstatusCfdi.ninguno, TipoConexion.Local).Single().idElemento);

            // procesar de nuevo reemplaza los productos
            repositorio.procesarInformacionElemento(elemento, productos.Take(1).ToList(), TipoConexion.Local);
            // Processing again with one product leaves exactly one stored line.
            Assert.Single(repositorio.productosProgramacion(elemento, TipoConexion.Local));

            elemento.comentarios = "Timbrado I12";
            elemento.estatus = EstatusCfdi.Timbrada;
            // With Timbrada the status changes too, so the entry is now found under Timbrada.
            Assert.True(repositorio.actualizarComentarios(elemento, TipoConexion.Local));
            Assert.Equal("Timbrado I12", repositorio.buscarProgramacion(91201, EstatusCfdi.Timbrada, TipoConexion.Local).Single().comentarios);

            // con estatus ninguno solo cambian los comentarios
            elemento.comentarios = "Revisado I12";
            elemento.estatus = EstatusCfdi.ninguno;
            Assert.True(repositorio.actualizarComentarios(elemento, TipoConexion.Local));
            Assert.Equal("Revisado I12", repositorio.buscarProgramacion(91201, EstatusCfdi.Timbrada, TipoConexion.Local).Single().comentarios);
        }

        [Fact]
        public void guardarProgramacionSoloInsertaLosNuevosDeLaSucursalConElSiguienteFolio()
        {
            // The folio row for serie PI12 stands at 40, and entry 9120012 already exists with the
            // comment 'sin cambio'.
            Db.execute("insert into contpaqi_folio (serie,folio,idSucursal,idEmpresaContpaq,codigoConcepto) values ('PI12',40,91202,3,'C12');" +
                "insert into factura_portal (idFacturaPortal,codigoFacturacion,idSucursal,comentarios) values (9120012,'CF-I12-EXISTE',91202,'sin cambio')");
            var configuracion = new ConfiguracionContpaqi { idSucursal = 91202, serie = "PI12", idEmpresaContpaq = 3, codigoConcepto = "C12" };
            Func<string, long, string, PortalFacturas> nuevo = (id, sucursal, codigo) => new PortalFacturas
            {
                idFacturaPortal = id, idSucursal = sucursal.ToString(), codigoFacturacion = codigo, idDatosFiscales = "5", total = 99,
                usuarioCreacion = "I12", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, tipoElemento = TipoElemento.Remision, contacto = "c@i12"
            };
            // The batch has a new entry for 91202, an entry for another branch, and the already
            // stored 9120012.
            var lista = new List<PortalFacturas> { nuevo("9120011", 91202, "CF-I12-NUEVO"), nuevo("9120021", 91203, "CF-I12-OTRA"), nuevo("9120012", 91202, "CF-I12-EXISTE") };

            var repositorio = new RepositorioPortalFacturas();
            // The same list instance passed in is returned.
            Assert.Same(lista, repositorio.guardarProgramacion(lista, configuracion, TipoConexion.Local));

            var guardados = repositorio.buscarProgramacion(91202, EstatusCfdi.ninguno, TipoConexion.Local).OrderBy(x => x.idFacturaPortal).ToList();
            Assert.Equal(new[] { "9120011", "9120012" }, guardados.Select(x => x.idFacturaPortal));
            // The new entry takes the next folio, 40 + 1 = 41, with serie PI12 and status
            // seleccionado; the existing entry keeps its comment; and nothing is stored for 91203,
            // since the configuration is for 91202.
            Assert.Equal(41, guardados[0].folio);
            Assert.Equal("PI12", guardados[0].serie);
            Assert.Equal(EstatusCfdi.seleccionado, guardados[0].estatus);
            Assert.Equal("sin cambio", guardados[1].comentarios);
            Assert.Null(repositorio.buscarProgramacion(91203, EstatusCfdi.ninguno, TipoConexion.Local));
        }
    }
}
