/*
 * Generates red folios for a remision, captures one of them, and checks the counters along the
 * way. entityAdd with numeroFolios 3 returns 3 and creates folios numbered 1 to 3.
 * validarFolioRojo counts the folios of one element kind, and validarFolioCapturado counts those
 * still without a captured number. validarFolioRojoExistente counts the folios that already use a
 * given number.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioFolioRojoTests
    {
        [Fact]
        public void generaFoliosYLosCaptura()
        {
            var repositorio = new RepositorioFolioRojo();
            Assert.Equal(3, repositorio.entityAdd(new FolioRojo { idElemento = 880301, elemento = Elemento.Remision, numeroFolios = 3, consecutivoElemento = 1,
                abreviaturaSucursal = "MTZ", usuarioCreacion = "FOLIO8", fechaCreacion = DateTime.Now }, TipoConexion.Local));
            Assert.Equal(3, repositorio.validarFolioRojo(880301, Elemento.Remision, TipoConexion.Local));
            // The same id under Elemento.Ticket has no folios, so the count depends on the element
            // kind as well as the id.
            Assert.Equal(0, repositorio.validarFolioRojo(880301, Elemento.Ticket, TipoConexion.Local));
            Assert.Equal(3, repositorio.validarFolioCapturado(880301, Elemento.Remision, TipoConexion.Local));

            var folios = repositorio.obtenerFoliosRemision(880301, Elemento.Remision, TipoConexion.Local).ToList();
            Assert.Equal(new[] { 1, 2, 3 }, folios.Select(x => x.consecutivo).OrderBy(x => x));
            var folio = folios.First(x => x.consecutivo == 2);
            folio.folioRojo = 88030102;
            folio.comentarios = "CAPTURADO";
            folio.usuarioCaptura = "FOLIO8";
            folio.fechaCaptura = DateTime.Now;
            // entityUpdate stores the captured number, comments, capture user and date, and
            // returns 1.
            Assert.Equal(1, repositorio.entityUpdate(folio, TipoConexion.Local));

            // One of the three folios is now captured, so the uncaptured count drops from 3 to 2.
            Assert.Equal(2, repositorio.validarFolioCapturado(880301, Elemento.Remision, TipoConexion.Local));
            Assert.Equal(1, repositorio.validarFolioRojoExistente(88030102, TipoConexion.Local));
            Assert.Equal("CAPTURADO", repositorio.obtenerFoliosRemision(880301, Elemento.Remision, TipoConexion.Local).Single(x => x.folioRojo == 88030102).comentarios);
        }
    }
}
