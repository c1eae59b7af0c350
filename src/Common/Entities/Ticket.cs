/*
 * Data holder for a Ticket with monto, descuento, status, print count, payment and cancellation
 * fields, and its ProductoTicket lines. Unlike Remision it stores no iva or total, and it holds
 * the Sucursal as a bare id rather than an object.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class Ticket
    {
        public string CODIGO_MODELO { get; } = "20";
        public long idTicket { get; set; }
        public int identificador { get; set; }
        public int consecutivo { get; set; }
        public double monto { get; set; }
        public double descuento { get; set; }
        public bool pagado { get; set; }
        public string atiende { get; set; }
        public EstatusVentas estatus { get; set; }
        public int numeroImpresion { get; set; }
        public bool impreso { get; set; }
        public long idSucursal { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioPago { get; set; }
        public DateTime fechaPago { get; set; }
        public string motivoCancelacion { get; set; }
        public string usuarioCancelacion { get; set; }
        public DateTime fechaCancelacion { get; set; }
        /// <summary>
        /// Null until assigned, so callers must create it before adding lines.
        /// </summary>
        public List<ProductoTicket> productosTicket { get; set; }
    }
}
