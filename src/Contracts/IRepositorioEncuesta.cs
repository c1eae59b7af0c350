/*
 * Declares Encuesta access in which questions and answers are tied to an element by TipoEncuesta
 * and a long idElemento; only reporteEncuesta takes a TipoConexion.
 */
using Common.Entities;
using Common.ValueObjects;
using System;
using System.Collections.Generic;
using System.Data;

namespace DataAccess.Contracts {
    public interface IRepositorioEncuesta : IRepositorioGenerico<Encuesta> {
        IEnumerable<RespuestaEncuesta> listaPreguntas(TipoEncuesta tipoEncuesta, long idElemento);
        bool guardarPreguntaEncuesta(EncuestaElemento encuestaElemento, string usuario);
        EncuestaElemento obtenerEncuestaElemento(TipoEncuesta tipoEncuesta, long idElemento);
        DataTable reporteEncuesta(DateTime fechaInicio, DateTime fechaFin, TipoEncuesta tipoEncuesta, long idSucursal, TipoConexion tipoConexion);
        /// <summary>
        /// Takes tipoEncuesta as a plain int and the element as a string codigoElemento, unlike the
        /// enum and long id used by the other members.
        /// </summary>
        int validarEncuesta(string codigoElemento, int tipoEncuesta);
    }
}
