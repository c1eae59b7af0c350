/*
 * Data holder for a Remision, with no behavior of its own. It carries the customer, address,
 * branch, amounts, status flags, audit fields and product lines. Money fields are double, so
 * copying them into decimal-typed classes such as Comprobante40 needs an explicit cast. Reference
 * members, including productosRemision, are null until assigned. DateTime fields start at
 * DateTime.MinValue and bools start at false, so a fresh instance reads as unpaid and unprinted.
 */
using Common.Catalogs;
using Common.ValueObjects;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Common.Entities
{
    public class Remision
    {
        /// <summary>
        /// Get-only, so it is fixed at construction; Ticket carries the same string.
        /// </summary>
        public string CODIGO_MODELO { get; } = "20";
        public long idRemision { get; set; }
        public int numeroCotizacion { get; set; }
        public int consecutivo { get; set; }
        public CatalogoTipoRemision tipo { get; set; }
        public Cliente cliente { get; set; }
        public Domicilio domicilio { get; set; }
        public DateTime fechaEntrega { get; set; }
        public Sucursal sucursal { get; set; }
        public string recibe { get; set; }
        public EstatusVentas estatus { get; set; }
        public double descuento { get; set; }
        /// <summary>
        /// monto, iva, descuento, envio, envioDomingo and total are independent stored values;
        /// nothing here computes total from the others.
        /// </summary>
        public double monto { get; set; }
        public double iva { get; set; }
        public double parametro { get; set; }
        public double envio { get; set; }
        public double envioDomingo { get; set; }
        public double total { get; set; }
        public bool impreso { get; set; }
        public string atiende { get; set; }
        public DateTime entrega { get; set; }
        public DateTime fechaPago { get; set; }
        public string usuarioPago { get; set; }
        public Sucursal sucursalPago { get; set; }
        public string motivoCancelacion { get; set; }
        public int tipoCancelacion { get; set; }
        public string llaveComprobante { get; set; }
        public bool esFrente { get; set; }
        public bool fleteDomingo { get; set; }
        public bool pagado { get; set; }
        public bool envioExpress { get; set; }
        public bool envioCredito { get; set; }
        public bool mejoravit { get; set; }
        public bool montosCeros { get; set; }
        public int numeroImpresion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCancelacion { get; set; }
        public DateTime fechaCancelacion { get; set; }
        public string comentarios { get; set; }
        public bool esTransferencia { get; set; }
        public bool equipoDeSeguridad { get; set; }
        public CanalVenta canal { get; set; }
        public AccionesRemision accion { get; set; }
        /// <summary>
        /// Null until assigned, so code that adds lines must create the list first.
        /// </summary>
        public List<ProductoRemision> productosRemision { get; set; }
        public FlujoRemision flujo { get; set; }
        public int numeroDeViajes { get; set; }
        public string viajesEntregados { get; set; }
        /// <summary>
        /// A System.Drawing.Color struct whose default value is Color.Empty.
        /// </summary>
        public Color colorEntregados { get; set; }
    }
}
