/*
 * Holds a person's names, birth date, curp and rfc, a CatalogoTipoPersona type, audit fields and a
 * list of Domicilio entries.
 */
using Common.Catalogs;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class Persona
    {
        /// <summary>
        /// Get-only and initialized, so each instance has this same fixed string.
        /// </summary>
        public string CODIGO_MODELO { get; } = "34";
        public long idPersona { get; set; }
        public string nombre { get; set; }
        public string apellidoPaterno { get; set; }
        public string apellidoMaterno { get; set; }
        public DateTime fechaNacimiento { get; set; }
        public string curp { get; set; }
        public string rfc { get; set; }
        public CatalogoTipoPersona tipoPersona { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        /// <summary>
        /// Null until assigned, because the class does not create the list.
        /// </summary>
        public List<Domicilio> domicilios { get; set; }
    }
}
