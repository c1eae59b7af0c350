/*
 * Integration tests for RepositorioArea. They cover creating and updating an area and reading it
 * through catalogo and entityList, plus adding and removing an employee's areas through
 * agregarQuitarArea and empleadoAreas. Where the repository needs an existing employee or area,
 * the rows are inserted directly with Db.execute.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioAreaTests
    {
        [Fact]
        public void altaConIdGeneradoYCatalogoConEncargado()
        {
            Db.execute("insert into persona (idPersona,nombre,apellidoPaterno) values (33011,'EVA','AREA'); insert into empleado (idEmpleado,idPersona) values (33011,33011)");
            var repositorio = new RepositorioArea();
            var area = new Area { descripcion = "LOGISTICA I3", encargado = new Empleado { idEmpleado = 33011 }, aplicaRequisicion = true, estatus = EstatusEntidad.Activo };
            // The ids from entityAdd and pruebaId are both expected to begin with "31".
            long id = repositorio.entityAdd(area, TipoConexion.Automatica);
            Assert.StartsWith("31", id.ToString());
            Assert.StartsWith("31", repositorio.pruebaId().ToString());

            // catalogo(true) puts an entry with idArea -1 first. The created area comes back with
            // its encargado as a name string made from nombre and apellidoPaterno.
            var catalogo = repositorio.catalogo(true).ToList();
            Assert.Equal(-1, catalogo[0].idArea);
            var leida = catalogo.Single(x => x.idArea == id);
            Assert.Equal("EVA AREA", leida.encargado);
            Assert.True(leida.aplicaRequisicion);

            area.aplicaRequisicion = false;
            area.estatus = EstatusEntidad.Inactivo;
            // entityUpdate on the Local connection returns the same id. entityList then shows the
            // encargado as an Empleado carrying its id.
            Assert.Equal(id, repositorio.entityUpdate(area, TipoConexion.Local));
            var lista = repositorio.entityList().Single(x => x.idArea == id);
            Assert.False(lista.aplicaRequisicion);
            Assert.Equal(33011, lista.encargado.idEmpleado);
        }

        [Fact]
        public void agregarQuitarAreaDelEmpleado()
        {
            Db.execute("insert into area (idArea,descripcion,idEmpleado) values (33021,'CAJAS I3',0),(33022,'BODEGA I3',0)");
            // With false as the first argument the call adds area 33021 to employee 33021, and
            // with true it removes it; each call returns 1.
            Assert.Equal(1, new RepositorioArea().agregarQuitarArea(false, 33021, 33021, false, TipoConexion.Local));
            // With (false, true), empleadoAreas returns only the assigned areas. With (true,
            // false) it lists all areas and marks unassigned ones with seleccionado false.
            var asignadas = new RepositorioArea().empleadoAreas(33021, false, true, TipoConexion.Local).ToList();
            Assert.Equal(33021, Assert.Single(asignadas).idArea);
            var todas = new RepositorioArea().empleadoAreas(33021, true, false, TipoConexion.Local).ToList();
            Assert.False(todas.Single(x => x.idArea == 33022).seleccionado);

            Assert.Equal(1, new RepositorioArea().agregarQuitarArea(true, 33021, 33021, false, TipoConexion.Local));
            Assert.Empty(new RepositorioArea().empleadoAreas(33021, false, true, TipoConexion.Local));
        }

        [Fact]
        public void cadaLlamadaHaceSoloLoQuePiden()
        {
            var repositorio = new RepositorioArea();
            // Adding 33023, removing it and then adding 33024 leaves exactly one row in
            // empleado_area, even though the first call passes true as its fourth argument.
            Assert.Equal(1, repositorio.agregarQuitarArea(false, 33031, 33023, true, TipoConexion.Local));
            Assert.Equal(1, repositorio.agregarQuitarArea(true, 33031, 33023, false, TipoConexion.Local));
            Assert.Equal(1, repositorio.agregarQuitarArea(false, 33031, 33024, false, TipoConexion.Local));
            // MySQL returns COUNT(*) as a long, hence 1L.
            Assert.Equal(1L, Db.scalar("select count(*) from empleado_area where idEmpleado=33031"));
        }
    }
}
