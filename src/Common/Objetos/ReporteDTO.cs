using Common.ValueObjects;
using System;

namespace Common.Objetos
{
    public class ReporteDTO
    {
        public DateTime fechaInicio { get; set; }
        public DateTime fechaFin { get; set; }
        public string numeroFacturaPagoLiquidacion { get; set; }
        public EstatusPromocion estatusPromocion { get; set; }
        public int idLinea { get; set; }
    }
}
