/*
 * One survey question paired with its answer for an element: ids, consecutive, question text,
 * answer, user and date, survey and answer types, a contestado string and ayuda text.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class RespuestaEncuesta
    {
        public long idPreguntaEncuesta { get; set; }
        public long idEncuesta { get; set; }
        public int consecutivo { get; set; }
        public string pregunta { get; set; }
        public long idElemento { get; set; }
        public string respuesta { get; set; }
        public string usuario { get; set; }
        public DateTime fecha { get; set; }
        public TipoEncuesta tipo { get; set; }
        /// <summary>
        /// A string, not a bool; the class puts no limit on its values.
        /// </summary>
        public string contestado { get; set; }
        public TipoRespuestaEncuesta tipoRespuesta { get; set; }
        public string ayuda { get; set; }
    }
}
