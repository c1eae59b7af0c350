/*
 * Named product bundle: code, description, audit fields and its product lines.
 */
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class Paquete
    {
        /// <summary>
        /// Settable, unlike the get-only CODIGO_MODELO in most entities here.
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "14";
        public long idPaquete { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        /// <summary>
        /// Null until assigned, since the class does not create the list.
        /// </summary>
        public List<ProductoPaquete> productosPaquete { get; set; }
    }
}
