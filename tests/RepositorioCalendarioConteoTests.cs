/*
 * Integration test for RepositorioCalendarioConteo on the local database. A count calendar is
 * added with estatus 1 and read back by clave and sucursal; a different sucursal finds nothing.
 * After entityUpdate is called on the same object, listadoCalendario no longer returns it.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioCalendarioConteoTests
    {
        [Fact]
        public void registraConsultaYDesactivaElCalendarioDeLaClave()
        {
            var repositorio = new RepositorioCalendarioConteo();
            var sucursal = new Sucursal { idSucursal = 4401 };
            var conteo = new CalendarioConteo { descripcion = "I4 CONTEO", clave = "I4C", fecha = new DateTime(2024, 5, 1), fechaConteo = new DateTime(2024, 5, 3), parametro = 7, fechaRegistro = DateTime.Now, sucursal = sucursal, estatus = 1 };
            // entityAdd reports one row written.
            Assert.Equal(1, repositorio.entityAdd(conteo, TipoConexion.Local));

            // The lookup needs only the clave and the sucursal. It returns the stored parametro
            // and fechaConteo.
            var leido = repositorio.listadoCalendario(new CalendarioConteo { clave = "I4C", sucursal = sucursal }, TipoConexion.Local);
            Assert.Equal(7, leido.parametro);
            Assert.Equal(new DateTime(2024, 5, 3), leido.fechaConteo);
            Assert.Null(repositorio.listadoCalendario(new CalendarioConteo { clave = "I4C", sucursal = new Sucursal { idSucursal = 4402 } }, TipoConexion.Local));

            // entityUpdate on the stored calendar reports one row, and afterwards the listing by
            // its clave and sucursal gives null.
            Assert.Equal(1, repositorio.entityUpdate(conteo, TipoConexion.Local));
            Assert.Null(repositorio.listadoCalendario(conteo, TipoConexion.Local));
        }
    }
}
