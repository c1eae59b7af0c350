/*
 * Checks that adding a printer config for an equipo and elementoImpresion that already exist
 * updates it rather than adding a second one, so the equipo ends with a single ZEBRA entry.
 * esTermica is shown as the text NO. Deleting needs the matching element: FACTURA returns false
 * and the entry survives, while TICKET returns true and removes it.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioConfiguracionImpresorasTests
    {
        [Fact]
        public void entityAddActualizaSiElEquipoYaTieneElElemento()
        {
            var repositorio = new RepositorioConfiguracionImpresoras();
            var impresora = new ConfiguracionImpresoras { nombreImpresora = "EPSON", nombreEquipo = "EQUIPO_I3", elementoImpresion = "TICKET", esTermica = true, numeroCopias = NumeroCopias.Dos };
            Assert.Equal(1, repositorio.entityAdd(impresora, TipoConexion.Local));
            impresora.nombreImpresora = "ZEBRA";
            impresora.esTermica = false;
            Assert.Equal(1, repositorio.entityAdd(impresora, TipoConexion.Local));

            var guardada = repositorio.impresorasEquipo("EQUIPO_I3").Single();
            Assert.Equal("ZEBRA", guardada.nombreImpresora);
            Assert.Equal("NO", guardada.esTermicaTexto);
            Assert.Equal(NumeroCopias.Dos, guardada.numeroCopias);

            Assert.False(repositorio.eliminiarImpresora(guardada.idConfiguracion, "FACTURA"));
            Assert.True(repositorio.eliminiarImpresora(guardada.idConfiguracion, "TICKET"));
            Assert.Empty(repositorio.impresorasEquipo("EQUIPO_I3"));
        }
    }
}
