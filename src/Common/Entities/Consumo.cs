using System.Collections.Generic;
using Common.ValueObjects;

namespace Common.Entities
{
    public class Consumo
    {
        public long idConsumo { get; set; }
        public int consecutivo { get; set; }
        public string codigoConcepto { get; set; }
        public Sucursal sucursal { get; set; }
        public EstatusPrestamo estatus { get; set; }
        public List<ProductoConsumo> productos { get; set; }
    }
}
