/*
 * One row of a production report: who requested, delivered and reviewed it, the product code and
 * description, requested and produced quantities as doubles, creation date and EstatusOrden.
 */
using Common.ValueObjects;
using System;

namespace Common.Objetos
{
    public class ProduccionReporte
    {
        public long idProduccion { get; set; }
        public int consecutivo { get; set; }
        public string solicita { get; set; }
        public string entrega { get; set; }
        public string revisa { get; set; }
        public string codigoInterno { get; set; }
        public string descripcion { get; set; }
        public double cantidadSolicitada { get; set; }
        public double cantidadProducida { get; set; }
        public DateTime fechaCreacion { get; set; }
        public EstatusOrden estatus { get; set; }
    }
}
