/*
 * Checks that the movements catalog, filtered by TipoAjuste, puts fixed options first and keeps
 * only rows of the requested type. Two rows are inserted: 4401 of type 1 and 4402 of type 2. For
 * ENTRADA the list must begin with -2, -1 and 0 and contain 4401 but not 4402. The type-2 list has
 * no 0 entry, and the unfiltered entityList begins at -1.
 */
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioCatalogoMovimientosTests
    {
        [Fact]
        public void catalogoPorTipoConSusOpcionesFijas()
        {
            Db.execute("insert into catalogo_movimientos (idCatalogoMovimiento, descripcion, tipo) values (4401, 'I4 COMPRA', 1), (4402, 'I4 MERMA', 2)");
            var repositorio = new RepositorioCatalogoMovimientos();

            var entradas = repositorio.catalogo(TipoAjuste.ENTRADA).ToList();
            Assert.Equal(new[] { -2, -1, 0 }, entradas.Take(3).Select(x => x.idCatalogoMovimiento));
            Assert.Contains(entradas, x => x.idCatalogoMovimiento == 4401 && x.tipo == TipoAjuste.ENTRADA);
            Assert.DoesNotContain(entradas, x => x.idCatalogoMovimiento == 4402);

            // Type 2 is passed as a cast number, and its list must leave out the 0 option that
            // ENTRADA carries.
            var salidas = repositorio.catalogo((TipoAjuste)2).ToList();
            Assert.DoesNotContain(salidas, x => x.idCatalogoMovimiento == 0);
            Assert.Contains(salidas, x => x.idCatalogoMovimiento == 4402);

            var todos = repositorio.entityList().ToList();
            Assert.Equal(-1, todos[0].idCatalogoMovimiento);
            Assert.Contains(todos, x => x.idCatalogoMovimiento == 4402);
        }
    }
}
