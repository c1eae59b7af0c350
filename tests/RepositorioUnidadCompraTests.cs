/*
 * Tests the unidad de compra repository in one sequence: add, find by description, update
 * description and status, then check the combo catalog. The add returns 1, so the id is taken from
 * the listed row.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioUnidadCompraTests
    {
        [Fact]
        public void agregaActualizaYListaUnidadesDeCompra()
        {
            var repositorio = new RepositorioUnidadCompra();
            Assert.Equal(1, repositorio.entityAdd(new UnidadCompra { descripcion = "I4 CAJA", estatus = EstatusEntidad.Activo }, TipoConexion.Local));
            var unidad = repositorio.entityList().Single(x => x.descripcion == "I4 CAJA");

            unidad.descripcion = "I4 CAJA 12";
            unidad.estatus = EstatusEntidad.Inactivo;
            Assert.Equal(1, repositorio.entityUpdate(unidad, TipoConexion.Local));
            Assert.Equal(EstatusEntidad.Inactivo, repositorio.entityList().Single(x => x.idUnidadCompra == unidad.idUnidadCompra).estatus);

            var combo = repositorio.catalogo(true).ToList();
            // The combo starts with a -1 placeholder and includes the renamed unit, so updates
            // reach the catalog.
            Assert.Equal(-1, combo[0].idUnidadCompra);
            Assert.Contains(combo, x => x.descripcion == "I4 CAJA 12");
        }
    }
}
