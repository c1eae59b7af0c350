using Common.Entities;
using Common.ValueObjects;
using System;
using System.Data;

namespace Common.Objetos
{
    public class ReporteDTO
    {
        public DateTime fechaInicio { get; set; }
        public DateTime fechaFin { get; set; }
        public string numeroFacturaPagoLiquidacion { get; set; }
        public EstatusPromocion estatusPromocion { get; set; }
        public int idLinea { get; set; }
        public int consecutivo { get; set; }
        public long idDatosFiscales { get; set; }
        public bool buscarFolio { get; set; }
        public bool desdeInicio { get; set; }
        public bool excluirTimbradas { get; set; }
        public bool excluirIntentos { get; set; }
        public bool programacionCliente { get; set; }
        public Sucursal sucursal { get; set; }
        public DataTable reporte { get; set; }
    }
}
