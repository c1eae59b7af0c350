/*
 * Takes one survey element through the survey repository: its questions are listed, answered,
 * saved, read back, validated and reported. The first test follows that path and checks that
 * validarEncuesta moves from 0 to 1 once answers are saved. The second checks that an element with
 * an empty answer list is rejected and leaves validation at 0.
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
    public class RepositorioEncuestaTests
    {
        [Fact]
        public void contestarEncuestaDeUnElemento()
        {
            // Both questions have tipo 2, and listaPreguntas returns them for
            // TipoEncuesta.devolucion in consecutivo order. Their tipoRespuesta values 2 and 3
            // come back later as the help texts.
            Db.execute("insert into encuesta (idEncuesta,consecutivo,pregunta,tipo,tipoRespuesta,estatus) values (3001,1,'ATENCION',2,2,1),(3002,2,'VOLVERIA',2,3,1)");
            var repositorio = new RepositorioEncuesta();
            var preguntas = repositorio.listaPreguntas(TipoEncuesta.devolucion, 3001).ToList();
            Assert.Equal(new[] { "ATENCION", "VOLVERIA" }, preguntas.Select(x => x.pregunta));
            Assert.All(preguntas, x => Assert.Equal("NO", x.contestado));
            // Before any save, validarEncuesta returns 0 for the element id, which is passed as a
            // string.
            Assert.Equal(0, repositorio.validarEncuesta("3001", (int)TipoEncuesta.devolucion));

            preguntas[0].respuesta = "9";
            preguntas[1].respuesta = "SI";
            // The answered question list is handed back as the element's respuestas, together with
            // the customer name and observations that are read back below.
            var elemento = new EncuestaElemento { tipoEncuesta = TipoEncuesta.devolucion, idElemento = 3001, observaciones = "OK", nombreCliente = "CLIENTE I3", respuestas = preguntas };
            Assert.True(repositorio.guardarPreguntaEncuesta(elemento, "I3"));

            var guardado = repositorio.obtenerEncuestaElemento(TipoEncuesta.devolucion, 3001);
            Assert.Equal("CLIENTE I3", guardado.nombreCliente);
            Assert.Equal(new[] { "9", "SI" }, guardado.respuestas.Select(x => x.respuesta));
            // The help text follows each question's tipoRespuesta: 2 gives "1 AL 10" and 3 gives
            // "SI o NO".
            Assert.Equal(new[] { "1 AL 10", "SI o NO" }, guardado.respuestas.Select(x => x.ayuda));
            Assert.All(guardado.respuestas, x => Assert.Equal("SI", x.contestado));
            Assert.Equal(1, repositorio.validarEncuesta("3001", (int)TipoEncuesta.devolucion));
            var reporte = repositorio.reporteEncuesta(DateTime.Today, DateTime.Today, TipoEncuesta.devolucion, 1, TipoConexion.Local);
            // The report has one row per answered question, so two rows match idElemento 3001.
            Assert.Equal(2, reporte.Select("idElemento=3001").Length);
        }

        [Fact]
        public void guardarSinRespuestasNoEscribeNada()
        {
            var elemento = new EncuestaElemento { tipoEncuesta = TipoEncuesta.cancelacion, idElemento = 3002, respuestas = new List<RespuestaEncuesta>() };
            // With no answers the save returns false and nothing is recorded, so validation for
            // element 3002 stays at 0.
            Assert.False(new RepositorioEncuesta().guardarPreguntaEncuesta(elemento, "I3"));
            Assert.Equal(0, new RepositorioEncuesta().validarEncuesta("3002", (int)TipoEncuesta.cancelacion));
        }
    }
}
