/*
 * An address with street and number, country, state, municipality and Colonia, cross streets,
 * references, owner Persona, type and origin. It also holds a main flag, active and company flags,
 * client, phones, recipient, a maps link, comments and audit fields.
 */
using System;

namespace Common.Entities
{
    public class Domicilio
    {
        /// <summary>
        /// A get-only constant fixed at "33".
        /// </summary>
        public string CODIGO_MODELO { get; } = "33";
        public long idDomicilio { get; set; }
        public string calle { get; set; }
        public string numero { get; set; }
        public Pais pais { get; set; }
        public Estado estado { get; set; }
        public Municipio municipio { get; set; }
        /// <summary>
        /// A full Colonia object, so postal code and freight values are reached through it.
        /// </summary>
        public Colonia colonia { get; set; }
        public string entrecalles { get; set; }
        public string referencias { get; set; }
        /// <summary>
        /// tipoDomicilio, origenDomicilio and esPrincipal are plain ints, not enums or bools, while
        /// activa and esEmpresa below are bools.
        /// </summary>
        public int tipoDomicilio { get; set; }
        public Persona persona { get; set; }
        public int origenDomicilio { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public int esPrincipal { get; set; }
        public bool activa { get; set; }
        public bool esEmpresa { get; set; }
        public string cliente { get; set; }
        public string telefono { get; set; }
        public string celular { get; set; }
        public string recibe { get; set; }
        public string urlMaps { get; set; }
        public string comentarios { get; set; }
    }
}
