/*
 * Checks RepositorioProveedorProducto on one product with two suppliers in branch 4401. Both links
 * are added as principal, and the test expects only the later one to stay principal and to be
 * copied into producto.idProveedor. It then reads a link by id, runs the duplicate check and
 * removes a link.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioProveedorProductoTests
    {
        /// <summary>
        /// Product and branch are fixed; only the supplier and the principal flag vary.
        /// </summary>
        static ProveedorProducto nuevo(long idProveedor, bool esPrincipal) => new ProveedorProducto
        {
            idProducto = 44000000000000301, idProveedor = idProveedor, idSucursal = 4401, esPrincipal = esPrincipal,
            usuarioCreacion = "I4", fechaCreacion = DateTime.Now, usuarioModificacion = "I4", fechaModificacion = DateTime.Now
        };

        [Fact]
        public void agregaProveedoresAlProductoYElPrincipalEsUnico()
        {
            Db.execute("insert into producto (idProducto, codigoInterno, descripcion) values (44000000000000301, 'I4PP', 'I4 CLAVO')");
            Db.execute("insert into proveedor (idProveedor, idPersona, telefono) values (4411, 4411, '1'), (4412, 4412, '2')");
            Db.execute("insert into persona (idPersona, nombre) values (4411, 'I4 PRIMERO'), (4412, 'I4 SEGUNDO')");
            var repositorio = new RepositorioProveedorProducto();
            // With no id, entityAdd generates one, which the test expects to begin with "13". The
            // second link passes id 4412, and that id is returned.
            long primero = repositorio.entityAdd(nuevo(4411, true), TipoConexion.Externa);
            Assert.StartsWith("13", primero.ToString());
            var segundo = nuevo(4412, true);
            segundo.idProveedorProducto = 4412;
            Assert.Equal(4412, repositorio.entityAdd(segundo, TipoConexion.Local));

            var proveedores = repositorio.proveedoresProducto(44000000000000301, true, 4401, TipoConexion.Local).ToList();
            Assert.Equal(2, proveedores.Count);
            // Adding the second principal link leaves the first one no longer principal.
            Assert.True(proveedores.Single(x => x.idProveedor == 4412).esPrincipal);
            Assert.False(proveedores.Single(x => x.idProveedor == 4411).esPrincipal);
            Assert.Equal("I4 SEGUNDO", proveedores[0].proveedor);
            // The product row's idProveedor follows the principal supplier.
            Assert.Equal("4412", Db.scalar("select idProveedor from producto where idProducto=44000000000000301").ToString());

            var leido = repositorio.proveedorProductoPorId(primero, TipoConexion.Local);
            Assert.Equal(4411, leido.idProveedor);
            Assert.False(leido.esPrincipal);

            // -1 means supplier 4411 is already linked to this product in branch 4401. Passing
            // that link's own id, or asking for branch 4402, gives 0.
            Assert.Equal(-1, repositorio.validarProveedorExistente(0, 4411, 44000000000000301, 4401, TipoConexion.Local));
            Assert.Equal(0, repositorio.validarProveedorExistente(primero, 4411, 44000000000000301, 4401, TipoConexion.Local));
            Assert.Equal(0, repositorio.validarProveedorExistente(0, 4411, 44000000000000301, 4402, TipoConexion.Local));

            // entityRemove returns 1 for the removed link, after which lookup by id gives null.
            Assert.Equal(1, repositorio.entityRemove(primero, TipoConexion.Local));
            Assert.Null(repositorio.proveedorProductoPorId(primero, TipoConexion.Local));
        }
    }
}
