/*
 * Describes a branch: contact data, rfc, cp, abreviatura, the owning Empresa, an Estado and audit
 * fields.
 */
using System;

namespace Common.Entities
{
    public class Sucursal
    {
        /// <summary>
        /// A long, matching the long idSucursal fields that several other entities hold instead of
        /// a Sucursal reference.
        /// </summary>
        public long idSucursal { get; set; }
        public string descripcion { get; set; }
        public string telefono { get; set; }
        public string propietario { get; set; }
        public string correo { get; set; }
        public string fax { get; set; }
        public string rfc { get; set; }
        public string cp { get; set; }
        public Empresa empresa { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public string abreviatura { get; set; }
        public Estado estado { get; set; }
    }
}
