/*
 * Tests the per-branch folder and file tree in RepositorioSello. Nodes are saved, queried by
 * parent or by code, searched by name, renamed, given progress and then deleted. The second test
 * reads folder templates, inserted straight into estructura_carpetas, for one parent.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioSelloTests
    {
        /// <summary>
        /// nivel comes from the parent: under "S9" a node gets 1 (S9-1), and under any other parent
        /// it gets 2 (S9-1-1). The path is "/sellos/" + codigo, so S9-1-1 gets "/sellos/S9-1-1".
        /// </summary>
        static EstructuraSucursal estructura(string codigo, string nombre, string padre, TipoArchivo tipoArchivo) => new EstructuraSucursal
        {
            codigo = codigo, nombreArchivoCarpeta = nombre, nivel = padre == "S9" ? 1 : 2, padre = padre, rutaFisica = "/sellos/" + codigo, usuarioCreacion = "SELLO9",
            fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, tipoArchivo = tipoArchivo, permiteAgregar = true, codigoPrincipal = "S9"
        };

        [Fact]
        public void guardaBuscaFiltraActualizaYEliminaLaEstructuraDeUnaSucursal()
        {
            var repositorio = new RepositorioSello();
            var carpeta = repositorio.guardarEstructuraSucursal(estructura("S9-1", "PERMISOS", "S9", 0));
            Assert.StartsWith("27", carpeta.idEstructuraSucursal.ToString());
            var archivoNuevo = estructura("S9-1-1", "LICENCIA.PDF", "S9-1", (TipoArchivo)1);
            archivoNuevo.idEstructuraSucursal = carpeta.idEstructuraSucursal + 1; // el id generado solo cambia cada centésima de segundo
            Assert.NotNull(repositorio.guardarEstructuraSucursal(archivoNuevo));

            // With parent "S9" and false, only the direct child S9-1 returns. With a null parent
            // and true, the whole tree under S9 returns.
            Assert.Equal(new[] { "S9-1" }, repositorio.obtenerEstructuraSucursal("S9", "S9", false).Select(x => x.codigo));
            Assert.Equal(new[] { "S9-1", "S9-1-1" }, repositorio.obtenerEstructuraSucursal("S9", null, true).Select(x => x.codigo));
            // Called with only a code, it returns the single node with that code.
            var archivo = repositorio.obtenerEstructuraSucursal("S9-1-1");
            Assert.Equal("/sellos/S9-1-1", archivo.rutaFisica);
            Assert.Equal((TipoArchivo)1, archivo.tipoArchivo);
            Assert.True(archivo.permiteAgregar);
            // The lower-case search "licencia" matches "LICENCIA.PDF" inside root S9.
            Assert.Equal("S9-1", Assert.Single(repositorio.filtroEstructuraSucursal("licencia", "S9")).padre);

            archivo.nombreArchivoCarpeta = "LICENCIA 2025.PDF";
            archivo.porcentaje = 80;
            archivo.usuarioModificacion = "SELLO9";
            // Renaming and saving progress are separate calls, and each returns true on success.
            Assert.True(repositorio.actualizarEstructuraSucursal(archivo));
            Assert.True(repositorio.actualizarEstructuraAvance(archivo));
            var actualizado = repositorio.obtenerEstructuraSucursal("S9-1-1");
            Assert.Equal("LICENCIA 2025.PDF", actualizado.nombreArchivoCarpeta);
            Assert.Equal(80, actualizado.porcentaje);

            // After deletion the lookup by code returns null.
            Assert.True(repositorio.actualizarEstructuraEliminar(archivo));
            Assert.Null(repositorio.obtenerEstructuraSucursal("S9-1-1"));
            Assert.False(repositorio.actualizarEstructuraEliminar(archivo)); // ya no está
            // A search with no match returns null, not an empty list.
            Assert.Null(repositorio.filtroEstructuraSucursal("licencia", "S9"));
        }

        [Fact]
        public void obtieneLaEstructuraDeCarpetasBajoUnPadre()
        {
            // The rows are inserted with consecutivo 2 before 1, and the read orders them by
            // consecutivo, so PERMISOS comes first. permiteAgregar 1 reads back true for
            // LICENCIAS.
            Db.execute("insert into estructura_carpetas (codigo,nombreCarpeta,nivel,padre,consecutivo,permiteAgregar) values ('C9-2','LICENCIAS',1,'C9',2,1),('C9-1','PERMISOS',1,'C9',1,0)");
            var repositorio = new RepositorioSello();
            var carpetas = repositorio.obtenerEstructura("C9");
            Assert.Equal(new[] { "PERMISOS", "LICENCIAS" }, carpetas.Select(x => x.nombreCarpeta));
            Assert.True(carpetas[1].permiteAgregar);
            // C9-1 has no child folders, so the result is null.
            Assert.Null(repositorio.obtenerEstructura("C9-1"));
        }
    }
}
