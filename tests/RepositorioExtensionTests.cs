/*
 * Takes one extension through add, list, update and remove on the local connection. It is found by
 * name first, and after that by the idExtension that entityList returns.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioExtensionTests
    {
        [Fact]
        public void altaCambioYBajaDeExtension()
        {
            var repositorio = new RepositorioExtension();
            Assert.Equal(1, repositorio.entityAdd(new Extension { nombre = "CAJA I3", extension = "3301" }, TipoConexion.Local));
            var extension = repositorio.entityList().Single(x => x.nombre == "CAJA I3");
            Assert.Equal("3301", extension.extension);
            // aplicaHoraComida is not set on creation and reads back false.
            Assert.False(extension.aplicaHoraComida);

            extension.nombre = "BODEGA I3";
            Assert.Equal(1, repositorio.entityUpdate(extension, TipoConexion.Local));
            Assert.Equal("BODEGA I3", repositorio.entityList().Single(x => x.idExtension == extension.idExtension).nombre);

            // entityRemove returns 1, and afterwards the id is no longer listed.
            Assert.Equal(1, repositorio.entityRemove(extension.idExtension, TipoConexion.Local));
            Assert.DoesNotContain(repositorio.entityList(), x => x.idExtension == extension.idExtension);
        }
    }
}
