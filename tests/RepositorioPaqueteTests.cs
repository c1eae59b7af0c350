/*
 * Tests the package repository. A package with two product lines is added and read back by code,
 * with its lines joined to product data. It is then updated with a new line list and read again by
 * id.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioPaqueteTests
    {
        [Fact]
        public void agregaBuscaYActualizaPaquetesConSusProductos()
        {
            Db.execute("insert into producto (idProducto, codigoInterno, descripcion) values (44000000000000401, 'I4PQ1', 'I4 CEMENTO'), (44000000000000402, 'I4PQ2', 'I4 ARENA')");
            var repositorio = new RepositorioPaquete();
            var paquete = new Paquete
            {
                codigo = "I4PAQ", descripcion = "I4 PAQUETE OBRA", usuarioCreacion = "I4", fechaCreacion = DateTime.Now, usuarioModificacion = "I4", fechaModificacion = DateTime.Now,
                productosPaquete = new List<ProductoPaquete> { new ProductoPaquete { idProducto = 44000000000000401, cantidad = 2 }, new ProductoPaquete { idProducto = 44000000000000402, cantidad = 1.5 } }
            };
            long id = repositorio.entityAdd(paquete, TipoConexion.Local);
            // The generated id is expected to begin with "14".
            Assert.StartsWith("14", id.ToString());

            // A lookup by code passes id 0 and true; the lookup by id further down passes a null
            // code and false.
            var leido = repositorio.buscarPaquetePorIdCodigo(0, "I4PAQ", true, TipoConexion.Local);
            Assert.Equal(id, leido.idPaquete);
            Assert.Equal(2, leido.productosPaquete.Count);
            // Lines come back with the product's codigoInterno and descripcion, and the fractional
            // cantidad 1.5 survives.
            Assert.Equal("I4 ARENA", leido.productosPaquete.Single(x => x.codigo == "I4PQ2").descripcion);
            Assert.Equal(1.5, leido.productosPaquete.Single(x => x.codigo == "I4PQ2").cantidad);

            leido.descripcion = "I4 PAQUETE MOD";
            leido.productosPaquete = new List<ProductoPaquete> { new ProductoPaquete { idProducto = 44000000000000402, cantidad = 3 } };
            // The update replaces the lines: after saving a single-line list, productosPaquete
            // returns only that line, with cantidad 3.
            Assert.Equal(id, repositorio.entityUpdate(leido, TipoConexion.Local));
            Assert.Equal(3, repositorio.productosPaquete(id, TipoConexion.Local).Single().cantidad);
            Assert.Equal("I4 PAQUETE MOD", repositorio.buscarPaquetePorIdCodigo(id, null, false, TipoConexion.Local).descripcion);
            Assert.Contains(repositorio.entityList(), x => x.idPaquete == id);
            // An unknown code returns null.
            Assert.Null(repositorio.buscarPaquetePorIdCodigo(0, "I4NOEXISTE", true, TipoConexion.Local));
        }
    }
}
