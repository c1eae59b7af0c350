/*
 * Holds one numbered section of an invoice for an element: series, folio, amount, its product
 * lines, a linked documento with its id, an integer timbrado mark, and exito and mensaje fields.
 */
using Common.Contpaqi;
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.FacturacionCommon
{
    public class SeccionFactura
    {
        /// <summary>
        /// Every new instance starts with this fixed string; the public setter lets a caller
        /// replace it.
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "24";
        public long idSeccionFactura { get; set; }
        public TipoElemento elemento { get; set; }
        public long idElemento { get; set; }
        public int numeroSeccion { get; set; }
        public string serie { get; set; }
        public string folio { get; set; }
        public double monto { get; set; }
        public long idDocumentoContpaq { get; set; }
        public int timbrado { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        public List<ProductoSeccionFactura> productos { get; set; }
        public Documento documento { get; set; }
        public bool exito { get; set; }
        public string mensaje { get; set; }
    }
}
