/*
 * A per-branch file or folder node with code, name, level, percentage, parent, physical path,
 * TipoArchivo, main code, consecutive, add and modify flags and audit fields.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class EstructuraSucursal
    {
        /// <summary>
        /// A get-only constant fixed at "27".
        /// </summary>
        public string CODIGO_MODELO { get; } = "27";
        public long idEstructuraSucursal { get; set; }
        public string codigo { get; set; }
        public string nombreArchivoCarpeta { get; set; }
        public int nivel { get; set; }
        public double porcentaje { get; set; }
        public string padre { get; set; }
        /// <summary>
        /// The physical path is plain text; nothing here checks that it exists.
        /// </summary>
        public string rutaFisica { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public int consecutivo { get; set; }
        public TipoArchivo tipoArchivo { get; set; }
        public bool permiteAgregar { get; set; }
        /// <summary>
        /// A code kept beside codigo and padre, also as a string.
        /// </summary>
        public string codigoPrincipal { get; set; }
        public bool permiteModificar { get; set; }
    }
}
