/*
 * Master product record covering codes, descriptions, sale and purchase prices, line, sublinea,
 * brand, proveedor, stock location and planning values. It also keeps flags stored as ints,
 * status, audit fields and the Cfdi tax classifiers: unit, tax object, tax, factor type and rate.
 * It is a property bag; no member is computed from another.
 */
using Common.FacturacionCommon;
using Common.ValueObjects;
using Common.Views;
using System;

namespace Common.Entities
{
    public class Producto
    {
        /// <summary>
        /// Prefijo del identificador que se genera en la base de datos (CONCAT(@CODIGO_MODELO, fecha y hora))
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "10";
        public long idProducto { get; set; }
        public string codigoInterno { get; set; }
        public string codigoBarra { get; set; }
        public string descripcion { get; set; }
        public string descripcion2 { get; set; }
        /// <summary>
        /// precioVenta, precioCompra and porcentajePrecio are independent doubles; the class does
        /// not derive a price from the others.
        /// </summary>
        public double precioVenta { get; set; }
        public double precioCompra { get; set; }
        public double cantidadVenta { get; set; }
        public Linea linea { get; set; }
        public Sublinea sublinea { get; set; }
        public Marca marca { get; set; }
        public Proveedor proveedor { get; set; }
        /// <summary>
        /// The planning values (reorden, dias, ciclo, minimo, maximo, promedio) are stored as
        /// given; nothing here calculates or bounds them.
        /// </summary>
        public double reorden { get; set; }
        public double existencia { get; set; }
        public Ubicacion ubicacion { get; set; }
        public ProductoVenta productoReferencia { get; set; }
        public string codigoCompuesto { get; set; }
        public double diasEntregaProveedor { get; set; }
        public double diasSeguridad { get; set; }
        public double cicloRevision { get; set; }
        public double minimo { get; set; }
        public double maximo { get; set; }
        public string clasificacion { get; set; }
        public double promedioVentaDiario { get; set; }
        public double restriccionCompra { get; set; }
        public int idUnidadCompra { get; set; }
        public int idDisponibilidadProducto { get; set; }
        public int idUnidadMedida { get; set; }
        public double porcentajePrecio { get; set; }
        /// <summary>
        /// These four flags are ints, not bools, so values other than 0 and 1 can be stored.
        /// </summary>
        public int disponibleEnSucursal { get; set; }
        public int esPropio { get; set; }
        public int esEstacionario { get; set; }
        public int aplicaIva { get; set; }
        public EstatusEntidad estatus { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public double multiplo { get; set; }
        public double capacidadMaxima { get; set; }
        public string codigoFiscal { get; set; }
        /// <summary>
        /// The five Cfdi values are set separately; the class does not check that they fit
        /// together.
        /// </summary>
        public CfdiUnidad unidad { get; set; }
        public CfdiObjetoImpuesto objetoImpuesto { get; set; }
        public CfdiImpuesto impuesto { get; set; }
        public CfdiTipoFactor tipoFactor { get; set; }
        public CfdiTasaCuota tasaCuota { get; set; }
        public double peso { get; set; }
        /// <summary>
        /// Defaults to false when not set.
        /// </summary>
        public bool vieneDeActualizacionInternet { get; set; }
    }
}
