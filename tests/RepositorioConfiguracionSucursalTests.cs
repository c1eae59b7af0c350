/*
 * Round-trips a sucursal configuration keyed by codigo and idSucursal. Add and update each report
 * one row, and the read returns the value and the sucursal. The same codigo under another sucursal
 * gives null, so a lookup needs both keys.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioConfiguracionSucursalTests
    {
        [Fact]
        public void guardaLeeYActualizaLaConfiguracionDeLaSucursal()
        {
            var repositorio = new RepositorioConfiguracionSucursal();
            var nueva = new ConfiguracionSucursal { codigo = "I3_TICKET", descripcion = "PIE DE TICKET", valor = "GRACIAS", sucursal = new Sucursal { idSucursal = 3001 } };
            Assert.Equal(1, repositorio.entityAdd(nueva, TipoConexion.Local));
            var configuracion = repositorio.obtenerConfiguracionPorId("I3_TICKET", 3001);
            Assert.Equal("GRACIAS", configuracion.valor);
            Assert.Equal(3001, configuracion.sucursal.idSucursal);

            // Only valor changes; the update reports one row and the next read shows the new text.
            configuracion.valor = "VUELVA PRONTO";
            Assert.Equal(1, repositorio.entityUpdate(configuracion, TipoConexion.Local));
            Assert.Equal("VUELVA PRONTO", repositorio.obtenerConfiguracionPorId("I3_TICKET", 3001).valor);
            Assert.Null(repositorio.obtenerConfiguracionPorId("I3_TICKET", 3002));
        }
    }
}
