/*
 * Carries an order's id, consecutive, branch id and TipoOrden, with no behavior.
 */
using Common.ValueObjects;

namespace Common.Objetos
{
    public class OrdenDTO
    {
        public long idOrden { get; set; }
        public int consecutivo { get; set; }
        public long idSucursal { get; set; }
        public TipoOrden tipoOrden { get; set; }
    }
}
