/*
 * Carries one devolucion record with its identifying numbers and folio. It also holds the element
 * it refers to (elemento, idElemento, consecutivoElemento, fechaElemento), the amount, the current
 * and origin branches, sales and financial status, cancellation data and the returned products. It
 * only stores values; nothing here validates or derives them.
 */
using System;
using System.Collections.Generic;
using Common.ValueObjects;

namespace Common.Entities
{
    public class Devolucion
    {
        public string CODIGO_MODELO { get; } = "37";

        public long idDevolucion { get; set; }
        public int identificador { get; set; }
        public int consecutivo { get; set; }
        public int folio { get; set; }
        public ElementoDevolucion elemento { get; set; }
        public long idElemento { get; set; }
        public int consecutivoElemento { get; set; }
        public DateTime fechaElemento { get; set; }
        public double monto { get; set; }
        public Sucursal sucursal { get; set; }
        public Sucursal sucursalOrigen { get; set; }
        public string atiende { get; set; }
        public string motivo { get; set; }
        public EstatusVentas estatus { get; set; }
        public EstatusMovimientoFinanciero estatusFinanciero { get; set; }
        public string comentariosEstatus { get; set; }
        /// <summary>
        /// The class gives no initial values, so until set usuarioCancelacion and motivoCancelacion
        /// are null and fechaCancelacion is DateTime.MinValue.
        /// </summary>
        public string usuarioCancelacion { get; set; }
        public DateTime fechaCancelacion { get; set; }
        public string motivoCancelacion { get; set; }
        /// <summary>
        /// Not initialized, so it is null until a caller assigns a list; code that iterates it must
        /// assign or check it first.
        /// </summary>
        public List<ProductoDevolucion> productosDevolucion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
