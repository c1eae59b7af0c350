/*
 * Integration tests for RepositorioVacacionesIncapacidad share one seeded employee, created by the
 * static constructor, and a helper nuevas that inserts an authorized vacation record starting on a
 * given day. Records are written through the FISCAL connection and read back through Local, so the
 * asserts rely on both connections seeing the same rows. One test checks lookup by id and by
 * payroll window, and the other checks the date-coverage query before and after cancelling.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioVacacionesIncapacidadTests
    {
        private readonly RepositorioVacacionesIncapacidad repositorio = new RepositorioVacacionesIncapacidad();

        /// <summary>
        /// The static constructor runs once before the class is first used, so the employee row
        /// exists for every test. insert ignore keeps reruns from failing on the existing key.
        /// </summary>
        static RepositorioVacacionesIncapacidadTests()
        {
            Db.execute("insert ignore into empleado (idEmpleado,codigo,atiende,sueldo,ajuste,estatus,idSucursal) values (1301,'E1301','RAUL',1000,0,1,13)");
        }

        /// <summary>
        /// fechaFin is four days after inicio, so a record starting on day d covers d through d+4
        /// inclusive. entityAdd must return a positive id, and the tests then read that id from
        /// idVacacionesIncapacidad on the same object.
        /// </summary>
        private VacacionesIncapacidad nuevas(DateTime inicio)
        {
            Db.esperarNuevoId();
            var vacaciones = new VacacionesIncapacidad { empleado = new Empleado { idEmpleado = 1301 }, sucursal = new Sucursal { idSucursal = 13 }, codigoConcepto = "030", fechaSolicitud = inicio,
                fechaPago = inicio, fechaInicio = inicio, fechaFin = inicio.AddDays(4), monto = 500, modo = ModoVacacionesIncapacidad.Vacaciones, autoriza = "JEFE", comentarios = "",
                estatus = EstatusVacacionesIncapacidades.Autorizada, usuarioCreacion = "TEST", fechaCreacion = DateTime.Now, fechaModificacion = DateTime.Now, usuarioModificacion = "TEST" };
            Assert.True(repositorio.entityAdd(vacaciones, TipoConexion.FISCAL) > 0);
            return vacaciones;
        }

        [Fact]
        public void vacacionesSeGuardanYSeLeenPorIdYEnElPeriodoDeLaNomina()
        {
            var vacaciones = nuevas(new DateTime(2031, 7, 7));
            var leidas = repositorio.vacacionesIncapacidadPorId(vacaciones.idVacacionesIncapacidad, TipoConexion.Local);
            // empleadoStr joins the employee's codigo and atiende with " - ".
            Assert.Equal("E1301 - RAUL", leidas.empleadoStr);
            Assert.Equal(500, leidas.monto);

            var nomina = new Nomina { fechaInicio = new DateTime(2031, 7, 7), fechaFin = new DateTime(2031, 7, 13) };
            // The payroll window contains the record's start day, so the record is listed, and its
            // fechaReincorporacionStr is empty.
            var listado = repositorio.listadoVacaciones(1301, 13, DateTime.Today, false, nomina, TipoConexion.Local);
            Assert.Equal("", listado.Single(x => x.idVacacionesIncapacidad == vacaciones.idVacacionesIncapacidad).fechaReincorporacionStr);
            // A payroll window that no record overlaps yields null, not an empty list.
            Assert.Null(repositorio.listadoVacaciones(1301, 13, DateTime.Today, false, new Nomina { fechaInicio = new DateTime(2031, 8, 4), fechaFin = new DateTime(2031, 8, 10) }, TipoConexion.Local));
        }

        [Fact]
        public void validacionEncuentraLasQueCubrenLaFechaMientrasNoSeCancelen()
        {
            var vacaciones = nuevas(new DateTime(2031, 9, 1));
            // With the validation flag true and no payroll, the query matches records whose span
            // covers the given date, here two days after the start.
            Assert.Single(repositorio.listadoVacaciones(1301, 13, new DateTime(2031, 9, 3), true, null, TipoConexion.Local));

            vacaciones.estatus = EstatusVacacionesIncapacidades.Cancelada;
            // With soloActualizarEstatus set, entityUpdate returns the record's id. Once the
            // record is Cancelada, it no longer matches the same date and the result is null.
            vacaciones.soloActualizarEstatus = true;
            Assert.Equal(vacaciones.idVacacionesIncapacidad, repositorio.entityUpdate(vacaciones, TipoConexion.Local));
            Assert.Null(repositorio.listadoVacaciones(1301, 13, new DateTime(2031, 9, 3), true, null, TipoConexion.Local));
        }
    }
}
