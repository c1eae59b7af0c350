/*
 * Inserts an inactive disponibilidad row directly. It checks that entityList maps estatus 0 to
 * EstatusEntidad.Inactivo and that catalogo(true) puts an entry with id -1 first while still
 * including the inactive row.
 */
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioDisponibilidadProductoTests
    {
        [Fact]
        public void listaDisponibilidadesYElCombo()
        {
            Db.execute("insert into disponibilidad_producto (idDisponibilidadProducto, descripcion, estatus) values (4401, 'I4 SOBRE PEDIDO', 0)");
            var repositorio = new RepositorioDisponibilidadProducto();
            var disponibilidad = repositorio.entityList().Single(x => x.idDisponibilidadProducto == 4401);
            Assert.Equal("I4 SOBRE PEDIDO", disponibilidad.descripcion);
            Assert.Equal(EstatusEntidad.Inactivo, disponibilidad.estatus);

            var combo = repositorio.catalogo(true).ToList();
            // The leading -1 entry appears because the argument is true.
            Assert.Equal(-1, combo[0].idDisponibilidadProducto);
            Assert.Contains(combo, x => x.idDisponibilidadProducto == 4401);
        }
    }
}
