/*
 * Carries the four columns obtenerDocumentoPrincipal(TipoElemento) selects: the control, the
 * contained element and both types.
 */
using Common.ValueObjects;

namespace Common.Objetos
{
    public class ControlFacturaDTO
    {
        public long idControlFactura { get; set; }
        public long idElemento { get; set; }
        public TipoElemento tipoElemento { get; set; }
        public TipoElemento elementoFacturado { get; set; }
    }
}
