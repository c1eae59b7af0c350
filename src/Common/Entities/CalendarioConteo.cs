/*
 * A count calendar entry with description, key, a date and a count date, a numeric parametro,
 * registration date, branch and status.
 */
using System;

namespace Common.Entities
{
    public class CalendarioConteo
    {
        public int idCalendarioConteo { get; set; }
        public string descripcion { get; set; }
        public string clave { get; set; }
        public DateTime fecha { get; set; }
        public DateTime fechaConteo { get; set; }
        public int parametro { get; set; }
        public DateTime fechaRegistro { get; set; }
        public Sucursal sucursal { get; set; }
        /// <summary>
        /// The status is a plain int, unlike the enum statuses on most entities.
        /// </summary>
        public int estatus { get; set; }
    }
}
