/*
 * Product-classification run: a date range, a percentage, a target branch and machine, and the
 * opcion that selects the procedure's action, plus audit fields.
 */
using System;

namespace Common.Entities
{
    public class CalendarioClasificacion
    {
        public int idCalendarioClasificacion { get; set; }
        /// <summary>
        /// Acción del procedimiento accionesClasificacionProductos: 1 genera la clasificación del periodo, 2 la consulta
        /// </summary>
        public int opcion { get; set; }
        /// <summary>
        /// fechaInicial and fechaFinal both stay DateTime.MinValue unless they are set.
        /// </summary>
        public DateTime fechaInicial { get; set; }
        public DateTime fechaFinal { get; set; }
        public DateTime fechaEjecucion { get; set; }
        public string maquina { get; set; }
        public long idSucursal { get; set; }
        public double porcentaje { get; set; }
        public string textoClasificacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
    }
}
