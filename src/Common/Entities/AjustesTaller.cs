/*
 * Workshop spare-part adjustment record. It holds a quantity, a TipoAjuste type and an
 * OrigenAjuste origin with its id and number, and stock quantities from before and after the
 * adjustment. Nothing in this type computes cantidadPosterior from cantidadAnterior and cantidad.
 */
using System;
using Common.Catalogs;
using Common.ValueObjects;

namespace Common.Entities
{
    public class AjustesTaller
    {
        public long idRefaccion { get; set; }
        public double cantidad { get; set; }
        public string descripcion { get; set; }
        public long idSucursal { get; set; }
        public TipoAjuste tipo { get; set; }
        public DateTime fecha { get; set; }
        public OrigenAjuste origen { get; set; }
        public long idUsuario { get; set; }
        public CatalogoMovimientos catalogoMovimientos { get; set; }
        public long idOrigen { get; set; }
        public int numeroOrigen { get; set; }
        public double cantidadAnterior { get; set; }
        public double cantidadPosterior { get; set; }
        public double cantidadVenta { get; set; }
        public int identificador { get; set; }
        public int consecutivo { get; set; }
    }
}
