/*
 * A survey for a sale element with element id, TipoEncuesta, observations, client name, audit
 * fields and a list of answers.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class EncuestaElemento
    {
        public int idEncuestaElemento { get; set; }
        public long idElemento { get; set; }
        public TipoEncuesta tipoEncuesta { get; set; }
        public string observaciones { get; set; }
        public string nombreCliente { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until answers are assigned.
        /// </summary>
        public List<RespuestaEncuesta> respuestas { get; set; }
    }
}
