/*
 * Ties a CONTPAQi document to the element it invoices, with its concept code, serie, folio and
 * whether it was stamped.
 */
using Common.ValueObjects;

namespace Common.Objetos
{
    public class FacturaElementoDTO
    {
        public long idDocumentoContpaqi { get; set; }
        public TipoElemento elemento { get; set; }
        public long idElemento { get; set; }
        public bool timbrado { get; set; }
        public string codigoConcepto { get; set; }
        public string serie { get; set; }
        public int folio { get; set; }
    }
}
