/*
 * Data holder for an Usuario with username, a password string, an attempt counter, status, a
 * linked Empleado, permission settings and audit fields. It has no behavior, so nothing here
 * limits intentos.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class Usuario
    {
        public string CODIGO_MODELO { get; } = "31";
        public long idUsuario { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public int intentos { get; set; }
        public EstatusEntidad estatus { get; set; }
        public Empleado empleado { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string clavePersonal { get; set; }
        public bool actualizarPassword { get; set; }
        public string tipoPermiso { get; set; }
        public string usuarioBase { get; set; }
        /// <summary>
        /// Null until assigned, so check or create it before reading or adding entries.
        /// </summary>
        public List<string> permisos { get; set; }
        /// <summary>
        /// A string beside the empleado object; nothing here keeps the two in step.
        /// </summary>
        public string empleadoStr { get; set; }
        public string filtro { get; set; }
    }
}
