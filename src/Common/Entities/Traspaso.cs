/*
 * Data holder for a Traspaso between an origin and a destination Sucursal, with no behavior. It
 * carries amounts, status, a chofer, a Camion, its ProductoTraspaso lines and a FlujoTraspaso. The
 * trio numeroDeViajes, viajesEntregados and colorEntregados matches the one on Remision.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Common.Entities
{
    public class Traspaso
    {
        /// <summary>
        /// Settable, unlike the get-only code on Remision and Ticket.
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "40";
        public long idTraspaso { get; set; }
        public int consecutivo { get; set; }
        public int numeroOrden { get; set; }
        public Sucursal sucursalOrigen { get; set; }
        public Sucursal sucursalDestino { get; set; }
        public EstatusVentas estatus { get; set; }
        public double descuento { get; set; }
        /// <summary>
        /// monto, iva, descuento and total are stored independently; nothing here derives total.
        /// </summary>
        public double monto { get; set; }
        public double iva { get; set; }
        public double total { get; set; }
        public bool impreso { get; set; }
        public int numeroImpresion { get; set; }
        public string motivoCancelacion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCancelacion { get; set; }
        public DateTime fechaCancelacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public DateTime fechaEntrega { get; set; }
        public string atendio { get; set; }
        public TipoTraspaso tipo { get; set; }
        public Empleado chofer { get; set; }
        public Camion camion { get; set; }
        public List<ProductoTraspaso> productosTraspaso { get; set; }
        public FlujoTraspaso flujo { get; set; }
        public int numeroDeViajes { get; set; }
        public string viajesEntregados { get; set; }
        /// <summary>
        /// A System.Drawing.Color struct that defaults to Color.Empty. The viajesEntregados field
        /// beside it is a string, not a count.
        /// </summary>
        public Color colorEntregados { get; set; }
    }
}
