/*
 * A client's fiscal data: legal name, RFC, and address split into country, state, municipality,
 * city and text parts. It also holds a phone, three mail fields plus a correos list, tax regime,
 * CFDI use, audit fields and extra text fields.
 */
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class DatosFiscales
    {
        /// <summary>
        /// A get-only constant fixed at "12".
        /// </summary>
        public string CODIGO_MODELO { get; } = "12";
        public long idDatosFiscales { get; set; }
        public bool vieneDeProgramacion { get; set; }
        public long idCliente { get; set; }
        public string nombreRazonSocial { get; set; }
        public string rfc { get; set; }
        public Pais pais { get; set; }
        public Estado estado { get; set; }
        public Municipio municipio { get; set; }
        public Ciudad ciudad { get; set; }
        /// <summary>
        /// The neighborhood is free text here, while Domicilio links a Colonia entity.
        /// </summary>
        public string colonia { get; set; }
        public string codigoPostal { get; set; }
        public string calle { get; set; }
        public string numeroExterior { get; set; }
        public string numeroInterior { get; set; }
        public string telefono { get; set; }
        /// <summary>
        /// Three fixed mail fields live beside the correos list; nothing here keeps them
        /// consistent.
        /// </summary>
        public string correo { get; set; }
        public string correo2 { get; set; }
        public string correo3 { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public string regimenFiscal { get; set; }
        public string usoCfdi { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public List<CorreoDatosFiscales> correos { get; set; }
        public string filtro { get; set; }
        /// <summary>
        /// esCliente is a string, not a bool, and it sits with the filtro, cliente and direccion
        /// text fields, which are not stored data parts.
        /// </summary>
        public string esCliente { get; set; }
        public string cliente { get; set; }
        public string direccion { get; set; }
    }
}
