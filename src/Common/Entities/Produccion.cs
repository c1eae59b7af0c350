/*
 * A production run: who requests, delivers and reviews, status, comments, the base product and the
 * lines produced, plus cancellation and audit data.
 */
using Common.ValueObjects;
using Common.Views;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class Produccion
    {
        public long idProduccion { get; set; }
        public int consecutivo { get; set; }
        public string solicita { get; set; }
        public string entrega { get; set; }
        public string revisa { get; set; }
        public EstatusOrden estatus { get; set; }
        public string comentarios { get; set; }
        /// <summary>
        /// productoBase is a single ProductoVenta, while productos holds the run's lines; the list
        /// is null until assigned.
        /// </summary>
        public ProductoVenta productoBase { get; set; }
        public List<ProductoProduccion> productos { get; set; }
        public string usuarioCancelacion { get; set; }
        public DateTime fechaCancelacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
    }
}
