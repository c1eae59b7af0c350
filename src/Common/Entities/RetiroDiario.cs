/*
 * Records a daily withdrawal at a Sucursal with montoActual, montoRetirado and montoAumentar, a
 * description, the reporting user and audit fields.
 */
using System;

namespace Common.Entities
{
    public class RetiroDiario
    {
        public int idRetiroDiario { get; set; }
        public int identificador { get; set; }
        public int consecutivo { get; set; }
        /// <summary>
        /// None of the three amounts is computed from the others in this class.
        /// </summary>
        public double montoActual { get; set; }
        public double montoRetirado { get; set; }
        public Sucursal sucursal { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioReportar { get; set; }
        public string descripcion { get; set; }
        public double montoAumentar { get; set; }
    }
}
