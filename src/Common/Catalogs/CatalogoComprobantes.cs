/*
 * Flat receipt row joining a document to the element it belongs to, through the elemento type and
 * the idElemento id. Several fields differ in type from the same names on Documento: timbrado is a
 * string here but a bool there, and fechaCreacion and fechaElemento stay DateTime.MinValue until
 * set.
 */
using Common.ValueObjects;
using System;

namespace Common.Catalogs
{
    public class CatalogoComprobantes
    {
        public long idComprobante { get; set; }
        public long idDocumentoContpaqi { get; set; }
        public TipoElemento elemento { get; set; }
        public long idElemento { get; set; }
        public int consecutivoElemento { get; set; }
        public string nombre { get; set; }
        public string serie { get; set; }
        public int folio { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaElemento { get; set; }
        public string UUID { get; set; }
        public string filtro { get; set; }
        public string correo { get; set; }
        public EstatusCfdi estatus { get; set; }
        public string timbrado { get; set; }
        public int idDocumento { get; set; }
        public string rutaDocumentos { get; set; }
        public long idCliente { get; set; }
        public string mensaje { get; set; }
        public double monto { get; set; }
        public string sucursal { get; set; }
        public long idSucursalOrigen { get; set; }
        /// <summary>
        /// seccionada and nuevoProceso are ints here but bools on Documento, so copying between the
        /// two types needs an explicit conversion.
        /// </summary>
        public int seccionada { get; set; }
        public string usuarioCreacion { get; set; }
        public long idDatosFiscales { get; set; }
        public string formaPago { get; set; }
        public int nuevoProceso { get; set; }
    }
}
