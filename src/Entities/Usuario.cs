/*
 * Plain property holder for a user row: id, login name, password, status, linked person id,
 * registration date, clavePersonal and atiende.
 */
using System;

namespace DataAccess.Entities
{
    public class Usuario
    {
        public int id { get; set; }
        public string usuario { get; set; }
        public string password { get; set; }
        public int estatus { get; set; }
        public int idPersona { get; set; }

        public DateTime fechaRegistro { get; set; }

        public string clavePersonal { get; set; }
         public string atiende { get; set; }

    }
}
