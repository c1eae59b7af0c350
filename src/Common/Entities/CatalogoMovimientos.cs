/*
 * A movement catalog entry whose TipoAjuste is the same enum AjustesAlmacen uses.
 */
using Common.ValueObjects;

namespace Common.Entities
{
    public class CatalogoMovimientos
    {
        public int idCatalogoMovimiento { get; set; }
        public string descripcion { get; set; }
        public TipoAjuste tipo { get; set; }
    }
}
