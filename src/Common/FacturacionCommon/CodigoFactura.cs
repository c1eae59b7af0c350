/*
 * Data holder linking an element, by TipoElemento and id, to a codigoFacturacion string within a
 * Sucursal, with an EstatusCfdi.
 */
using Common.ValueObjects;

namespace Common.FacturacionCommon
{
    public class CodigoFactura
    {
        public int idCodigoFactura { get; set; }
        public TipoElemento elemento { get; set; }
        public long idElemento { get; set; }
        public string codigoFacturacion { get; set; }
        public long idSucursal { get; set; }
        public EstatusCfdi estatus { get; set; }
    }
}
