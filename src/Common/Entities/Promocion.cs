/*
 * Holds one promotion: code, consecutive, short and long descriptions, and a validity window with
 * a string form of it. It also has a status and TipoPromocion, a base product and a promoted
 * product with their quantities, a percentage, and a base quantity. The creating Sucursal and a
 * target branch id with its string form, a filtro string and audit fields complete it.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class Promocion
    {
        /// <summary>
        /// Unlike the get-only CODIGO_MODELO in IncidenciaCliente, Persona and others, this one has
        /// a setter, so the initial value can be replaced after construction.
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "15";
        public long idPromocion { get; set; }
        public string codigo { get; set; }
        public int consecutivo { get; set; }
        public string descripcion { get; set; }
        public string descripcionLarga { get; set; }
        public DateTime inicioVigencia { get; set; }
        public DateTime finVigencia { get; set; }
        public string vigenciaString { get; set; }
        public EstatusPromocion estatus { get; set; }
        public TipoPromocion tipoPromocion { get; set; }
        public Producto productoBase { get; set; }
        public string productoBaseStr { get; set; }
        public double cantidadProductoBase { get; set; }
        public Producto productoPromocion { get; set; }
        public double cantidadProductoPromocion { get; set; }
        /// <summary>
        /// Any mapping by property name must use procentajePromocion exactly as written.
        /// </summary>
        public double procentajePromocion { get; set; }
        public double cantidadBase { get; set; }
        public Sucursal sucursalAlta { get; set; }
        public long sucursalPromocion { get; set; }
        public string sucursalPromocionStr { get; set; }
        public string filtro { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
    }
}
