/*
 * Adds a unidad de medida, reads it back from the list by its key, and checks how the combo
 * catalog labels it.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioUnidadMedidaTests
    {
        [Fact]
        public void agregaYListaUnidadesConClaveEnElCombo()
        {
            var repositorio = new RepositorioUnidadMedida();
            var unidad = new UnidadMedida { claveUnidadMedida = "I4K", nombre = "I4 KILO", descripcion = "I4 KILOGRAMO", simbolo = 3 };
            Assert.Equal(1, repositorio.entityAdd(unidad, TipoConexion.Local));

            var leida = repositorio.entityList().Single(x => x.claveUnidadMedida == "I4K");
            Assert.Equal("I4 KILO", leida.nombre);
            // nombre and simbolo round-trip unchanged.
            Assert.Equal(3, leida.simbolo);

            var combo = repositorio.catalogo(true).ToList();
            Assert.Equal(-1, combo[0].idUnidadMedida);
            // The combo label joins key and description, as in [I4K] - I4 KILOGRAMO, after a -1
            // placeholder.
            Assert.Equal("[I4K] - I4 KILOGRAMO", combo.Single(x => x.idUnidadMedida == leida.idUnidadMedida).descripcion);
        }
    }
}
