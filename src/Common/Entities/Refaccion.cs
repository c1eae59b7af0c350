/*
 * Data holder for a Refaccion. Its UnidadCompra, Proveedor and CategoriaRefaccion are object
 * references that stay null until assigned, and it has no behavior of its own.
 */
using System;
using Common.ValueObjects;

namespace Common.Entities
{
    public class Refaccion
    {
        /// <summary>
        /// Get-only with an initializer, so it cannot change after construction; Renta and Telefono
        /// carry the same string.
        /// </summary>
        public string CODIGO_MODELO { get; } = "35";

        public long idRefaccion { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public double precio { get; set; }
        public string usos { get; set; }
        public double existencia { get; set; }
        public string zona { get; set; }
        public EstatusEntidad estatus { get; set; }
        public UnidadCompra unidadCompra { get; set; }
        public Proveedor proveedor { get; set; }
        public CategoriaRefaccion categoria { get; set; }
        /// <summary>
        /// A string kept beside the typed categoria property; nothing here keeps the two in step.
        /// </summary>
        public string categoriaTmp { get; set; }
        public string numeroParte { get; set; }
        public string filtro { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
