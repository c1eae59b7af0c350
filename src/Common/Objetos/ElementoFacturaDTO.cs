/*
 * An element's serie and folio, its stamped flag, and whether and into which element it was
 * consolidated.
 */
namespace Common.Objetos
{
    public class ElementoFacturaDTO
    {
        public long idElemento { get; set; }
        public string serie { get; set; }
        public int folio { get; set; }
        public bool timbrado { get; set; }
        public bool consolidado { get; set; }
        public long idElementoConsolidado { get; set; }
    }
}
