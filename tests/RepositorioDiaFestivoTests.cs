/*
 * Creates a holiday over the Administrativa connection with a generated id expected to start with
 * "31". The test finds it in its year's list and by date, then deactivates and renames it and
 * reads it back by id.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Repositories;
using System;
using System.Linq;
using Xunit;

namespace DataAccess.Tests
{
    public class RepositorioDiaFestivoTests
    {
        [Fact]
        public void altaConIdGeneradoConsultaYActualizacion()
        {
            var repositorio = new RepositorioDiaFestivo();
            var ahora = DateTime.Now.Date;
            var dia = new DiaFestivo { fecha = new DateTime(2031, 12, 25), descripcion = "NAVIDAD I3", estatus = EstatusEntidad.Activo, usuarioCreacion = "I3", fechaCreacion = ahora, fechaModificacion = ahora, usuarioModificacion = "I3" };
            long id = repositorio.entityAdd(dia, TipoConexion.Administrativa);
            Assert.StartsWith("31", id.ToString());

            var delAnio = repositorio.diasFestivos(2031, TipoConexion.Local).Single(x => x.idDiaFestivo == id);
            Assert.Equal("NAVIDAD I3", delAnio.descripcion);
            Assert.Equal(new DateTime(2031, 12, 25), delAnio.fecha);
            // With id 0 and the flag true, the lookup matches by date. The day before matches
            // nothing and returns null.
            Assert.Equal(id, repositorio.diaFestivo(0, new DateTime(2031, 12, 25), true, TipoConexion.Local).idDiaFestivo);
            Assert.Null(repositorio.diaFestivo(0, new DateTime(2031, 12, 24), true, TipoConexion.Local));

            dia.estatus = EstatusEntidad.Inactivo;
            dia.descripcion = "NAVIDAD I3 B";
            Assert.Equal(id, repositorio.entityUpdate(dia, TipoConexion.Local));
            // With the id, DateTime.MinValue and the flag false, the row is found by id and shows
            // the updated status and description.
            var porId = repositorio.diaFestivo(id, DateTime.MinValue, false, TipoConexion.Local);
            Assert.Equal(EstatusEntidad.Inactivo, porId.estatus);
            Assert.Equal("NAVIDAD I3 B", porId.descripcion);
        }
    }
}
