/*
 * Takes one extra day for employee 33031 through creation, the duplicate check, the pending and
 * paid listings, and two status updates. A cancelling update stores an empty usuarioCorte even
 * though the object carries one, while a paying update keeps usuarioCorte and monto.
 * listadoDiasExtra returns null when its flags match nothing.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioDiaExtraTests
    {
        [Fact]
        public void altaListadoYPagoDelDiaExtra()
        {
            Db.execute("insert into persona (idPersona,nombre,apellidoPaterno) values (33031,'JUAN','EXTRA'); insert into empleado (idEmpleado,idPersona) values (33031,33031)");
            var repositorio = new RepositorioDiaExtra();
            var fecha = new DateTime(2031, 3, 8);
            var dia = new DiaExtra { empleado = new Empleado { idEmpleado = 33031 }, fechaDiaExtra = fecha, monto = 300, sucursal = new Sucursal { idSucursal = 3001 }, comentarios = "DOMINGO",
                estatus = EstatusDiaExtra.PENDIENTE, fechaNomina = DateTime.MinValue, usuarioCreacion = "I3", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "I3", usuarioCorte = "CORTE_I3" };
            // Before the insert, no extra day exists for that employee and date.
            Assert.False(repositorio.validaDiaExtraExistente(33031, fecha, TipoConexion.Local));
            // Saved over Produccion and read back over Local. The generated id is expected to
            // start with "29".
            long id = repositorio.entityAdd(dia, TipoConexion.Produccion);
            Assert.StartsWith("29", id.ToString());
            Assert.True(repositorio.validaDiaExtraExistente(33031, fecha, TipoConexion.Local));

            var pendiente = repositorio.listadoDiasExtra(fecha, fecha, EstatusDiaExtra.PENDIENTE, true, true, false, TipoConexion.Local).Single(x => x.idDiaExtra == id);
            Assert.Equal("JUAN EXTRA", pendiente.empleadoStr);
            // fechaNomina MinValue shows up as a null fechaNominaStr.
            Assert.Null(pendiente.fechaNominaStr);
            // With the flags false, false, true, the pending day is not matched and the call
            // returns null instead of an empty list.
            Assert.Null(repositorio.listadoDiasExtra(fecha, fecha, EstatusDiaExtra.PENDIENTE, false, false, true, TipoConexion.Local));

            dia.estatus = EstatusDiaExtra.CANCELADO;
            Assert.Equal(id, repositorio.entityUpdate(dia, TipoConexion.Local));
            Assert.Equal("", repositorio.diaExtraPorId(id, TipoConexion.Local).usuarioCorte);
            dia.estatus = EstatusDiaExtra.PAGADO;
            dia.fechaNomina = new DateTime(2031, 3, 14);
            Assert.Equal(id, repositorio.entityUpdate(dia, TipoConexion.Local));
            var pagado = repositorio.diaExtraPorId(id, TipoConexion.Local);
            Assert.Equal("CORTE_I3", pagado.usuarioCorte);
            Assert.Equal(300, pagado.monto);
            // Once paid, the day is listed by its fechaNomina range.
            Assert.Contains(repositorio.listadoDiasExtra(dia.fechaNomina, dia.fechaNomina, EstatusDiaExtra.PAGADO, true, false, true, TipoConexion.Local), x => x.idDiaExtra == id);
        }
    }
}
