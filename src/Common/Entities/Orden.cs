/*
 * Purchase or transfer order with type, proveedor, origin and destination branches, delivery date
 * and status. It also records the fill method, reference, solicitante, vale, fill and cancellation
 * data, audit fields, and separate lists for the requested and filled products.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class Orden
    {
        public string CODIGO_MODELO { get; } = "18";
        public long idOrden { get; set; }
        public int consecutivo { get; set; }
        public TipoOrden tipoOrden { get; set; }
        public Proveedor proveedor { get; set; }
        public Sucursal sucursalDestino { get; set; }
        public Sucursal sucursal { get; set; }
        public DateTime fechaEntrega { get; set; }
        public EstatusOrden estatus { get; set; }
        public MetodoSurtido metodoSurtido { get; set; }
        public string comentarios { get; set; }
        public string maquina { get; set; }
        public string referenciaOrden { get; set; }
        public string solicitante { get; set; }
        public string usuarioSurtido { get; set; }
        public DateTime fechaSurtido { get; set; }
        public string motivoCancelacion { get; set; }
        public string usuarioCancelacion { get; set; }
        public DateTime fechaCancelacion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public string vale { get; set; }
        public SolicitaOrden solicitaOrden { get; set; }
        /// <summary>
        /// productosOrden and productosSurtidosOrden are two independent lists of the same
        /// ProductoOrden type, and both are null until assigned.
        /// </summary>
        public List<ProductoOrden> productosOrden { get; set; }
        public List<ProductoOrden> productosSurtidosOrden { get; set; }
    }
}
