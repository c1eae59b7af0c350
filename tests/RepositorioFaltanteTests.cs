/*
 * Follows a missing-product report for product 5101 from creation to attention, checking
 * validarExistente and the listaFaltantes filters. The constructor sets the current branch to 51
 * before each test.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioFaltanteTests
    {
        private readonly RepositorioFaltante repositorio = new RepositorioFaltante();

        public RepositorioFaltanteTests()
        {
            UsuarioLoginCache.sucursalActual = new Sucursal { idSucursal = 51 };
        }

        [Fact]
        public void faltanteSeReportaValidaYAtiende()
        {
            Db.execute("insert into producto (idProducto,codigoInterno,descripcion) values (5101,'F5101','BROCHA 2')");
            var faltante = new Faltante { idProducto = 5101, reporta = "CAJA", estatus = EstatusFaltante.Creado, idSucursal = 51, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now };
            // validarExistente is true only while a matching report is open: false before the add,
            // true after it, and false again once the status is Atendido.
            Assert.False(repositorio.validarExistente(faltante, TipoConexion.Local));
            Assert.Equal(1, repositorio.entityAdd(faltante, TipoConexion.Local));
            Assert.True(repositorio.validarExistente(faltante, TipoConexion.Local));

            // The listed faltante carries the product description from the producto row 5101.
            faltante = repositorio.entityList().Single(x => x.idProducto == 5101);
            Assert.Equal("BROCHA 2", faltante.descripcion);
            faltante.estatus = EstatusFaltante.Atendido;
            faltante.usuarioAtencion = "ALMACEN";
            Assert.Equal(1, repositorio.entityUpdate(faltante, TipoConexion.Local));
            Assert.False(repositorio.validarExistente(faltante, TipoConexion.Local));

            // Filter "1" returns the attended report with its estatus as text, "0" returns nothing
            // here because the only report is attended, and the empty string returns that report
            // whatever its status.
            Assert.Equal("ATENDIDO", repositorio.listaFaltantes("1", TipoConexion.Local).Rows[0]["estatus"]);
            Assert.Equal(0, repositorio.listaFaltantes("0", TipoConexion.Local).Rows.Count);
            Assert.Equal(1, repositorio.listaFaltantes("", TipoConexion.Local).Rows.Count);
        }
    }
}
