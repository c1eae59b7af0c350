/*
 * Tests RepositorioConfiguracion against the current machine. The equipo type is saved under
 * Environment.MachineName, and obtenerTipoEquipo and obtenerServidor take no argument. After the
 * equipo is switched to the first entry of Listas.catalogoTipoEquipo, the server read reports tipo
 * 1. Correo settings are read by codigo and correos by sucursal, and unknown keys return null
 * instead of empty results.
 */
using Common.Catalogs;
using Common.Entities;
using DataAccess.Repositories;
using System;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioConfiguracionTests
    {
        [Fact]
        public void tipoDelEquipoCorreosYServidor()
        {
            var repositorio = new RepositorioConfiguracion();
            var equipo = new TipoEquipo { tipoEquipo = new CatalogoTipoEquipo { idTipo = 2 }, nombreEquipo = Environment.MachineName, usuarioReportar = "I3", dispositivoEncuesta = "TABLET" };
            Assert.Equal(1, repositorio.guardarTipoEquipo(equipo));
            var guardado = repositorio.obtenerTipoEquipo();
            Assert.Equal(2, guardado.tipoEquipo.idTipo);
            Assert.Equal("TABLET", guardado.dispositivoEncuesta);

            guardado.tipoEquipo = Listas.catalogoTipoEquipo()[0];
            Assert.Equal(1, repositorio.actualizarTipoEquipo(guardado));
            Assert.Equal(1, repositorio.obtenerServidor().tipoEquipo.idTipo);

            // The from column is written in backquotes because FROM is a reserved word in SQL.
            Db.execute("insert into configuracion_correo (codigo,host,port,username,password,`from`) values ('I3_CORREO','smtp.i3',587,'u','p','no-reply@i3')");
            var correo = repositorio.configuracionCorreo("I3_CORREO");
            Assert.Equal(587, correo.port);
            Assert.Equal("no-reply@i3", correo.from);
            Assert.Null(repositorio.configuracionCorreo("I3_NO_EXISTE"));

            Db.execute("insert into correo_sucursal (idSucursal,correo,descripcion) values (3001,'a@i3','GERENCIA')");
            Assert.Equal("a@i3", Assert.Single(repositorio.correosSucursal(3001)).correo);
            Assert.Null(repositorio.correosSucursal(3999));
        }
    }
}
