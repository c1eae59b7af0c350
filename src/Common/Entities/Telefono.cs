/*
 * Data holder for a phone number tied to another record by idEntidad and codigoModelo, with a
 * TipoTelefono, a name and audit fields.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class Telefono
    {
        public string CODIGO_MODELO { get; } = "35";
        public long idTelefono { get; set; }
        public long idEntidad { get; set; }
        /// <summary>
        /// An int, separate from the string CODIGO_MODELO above; nothing keeps the two in step.
        /// </summary>
        public int codigoModelo { get; set; }
        public string telefono { get; set; }
        public TipoTelefono tipo { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string nombre { get; set; }
    }
}
