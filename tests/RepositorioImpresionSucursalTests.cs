/*
 * Reads a branch's print settings together with the branch's postal code and abbreviation, then
 * updates the title and reads it back. entityUpdate returns the idConfiguracion of the updated
 * settings, and a branch with no settings gives null.
 */
using Common.ValueObjects;
using DataAccess.Repositories;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioImpresionSucursalTests
    {
        [Fact]
        public void datosDeImpresionConCodigoPostalYAbreviaturaDeLaSucursal()
        {
            // Both rows are needed: cp and abreviatura come from the sucursal row, and titulo
            // comes from impresion_sucursal.
            Db.execute("insert into sucursal (idSucursal, descripcion, cp, abreviatura) values (33000200, 'IMPRESION I3', '64100', 'IMP')");
            Db.execute("insert into impresion_sucursal (idSucursal, titulo, subTitulo, direccion, municipio, rfc) values (33000200, 'TITULO I3', 'SUB', 'CALLE 1', 'MONTERREY', 'RFC1')");
            var repositorio = new RepositorioImpresionSucursal();
            var datos = repositorio.datosImpresionSucursal(33000200);
            Assert.Equal("TITULO I3", datos.titulo);
            Assert.Equal("64100", datos.sucursal.cp);
            Assert.Equal("IMP", datos.abreviatura);

            datos.titulo = "NUEVO TITULO I3";
            Assert.Equal(datos.idConfiguracion, repositorio.entityUpdate(datos, TipoConexion.Local));
            Assert.Equal("NUEVO TITULO I3", repositorio.datosImpresionSucursal(33000200).titulo);
            Assert.Null(repositorio.datosImpresionSucursal(33000299));
        }
    }
}
