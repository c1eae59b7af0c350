/*
 * Data holder for a Renta with no behavior, shaped much like Remision. It adds a day count,
 * sections, start and end dates and ProductoRenta lines. It reuses CatalogoTipoRemision for its
 * type and FlujoRemision for its flow. Amounts are plain doubles, and the productosRenta list is
 * null until assigned.
 */
using Common.Catalogs;
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class Renta
    {
        /// <summary>
        /// Get-only; Refaccion and Telefono carry the same string.
        /// </summary>
        public string CODIGO_MODELO { get; } = "35";
        public long idRenta { get; set; }
        public int consecutivo { get; set; }
        public int dias { get; set; }
        public int secciones { get; set; }
        public CatalogoTipoRemision tipo { get; set; }
        public Cliente cliente { get; set; }
        public Domicilio domicilio { get; set; }
        /// <summary>
        /// Nothing here checks that fechaFin follows fechaInicio or matches dias. Both dates start
        /// at DateTime.MinValue.
        /// </summary>
        public DateTime fechaInicio { get; set; }
        public DateTime fechaFin { get; set; }
        public Sucursal sucursal { get; set; }
        public string recibe { get; set; }
        public EstatusVentas estatus { get; set; }
        public double monto { get; set; }
        public double iva { get; set; }
        public double total { get; set; }
        public bool impreso { get; set; }
        public string atiende { get; set; }
        public DateTime fechaPago { get; set; }
        public string usuarioPago { get; set; }
        public Sucursal sucursalPago { get; set; }
        public string motivoCancelacion { get; set; }
        public string llaveComprobante { get; set; }
        public bool fleteDomingo { get; set; }
        public bool pagado { get; set; }
        public bool envioExpress { get; set; }
        public int numeroImpresion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCancelacion { get; set; }
        public DateTime fechaCancelacion { get; set; }
        public string comentarios { get; set; }
        public bool esTransferencia { get; set; }
        public List<ProductoRenta> productosRenta { get; set; }
        public FlujoRemision flujo { get; set; }
    }
}
