/*
 * Runs one segment through add, read, rename and removal, checking that descriptions are stored
 * upper-cased. The active-only catalogue and the full entityList show what a removal leaves
 * behind.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioSegmentoClienteTests
    {
        [Fact]
        public void agregaActualizaYDaDeBajaSegmentos()
        {
            var repositorio = new RepositorioSegmentoCliente();
            // The description is given in lower case so the read-back can show the upper-casing.
            long id = repositorio.entityAdd(new SegmentoCliente { descripcion = "i7 mayoreo", estatus = EstatusEntidad.Activo }, TipoConexion.Local);
            Assert.True(id > 0);
            var segmento = repositorio.catalogo().Single(x => x.idSegmentoCliente == id);
            Assert.Equal("I7 MAYOREO", segmento.descripcion);

            segmento.descripcion = "I7 MENUDEO";
            // Here entityUpdate returns a row count of 1, not an id.
            Assert.Equal(1, repositorio.entityUpdate(segmento, TipoConexion.Local));
            Assert.Equal("I7 MENUDEO", repositorio.entityList().Single(x => x.idSegmentoCliente == id).descripcion);

            // la baja es lógica: sale del catálogo y sigue en la lista, inactivo
            Assert.Equal(1, repositorio.entityRemove(id, TipoConexion.Local));
            Assert.DoesNotContain(repositorio.catalogo(), x => x.idSegmentoCliente == id);
            Assert.Equal(EstatusEntidad.Inactivo, repositorio.entityList().Single(x => x.idSegmentoCliente == id).estatus);
        }
    }
}
