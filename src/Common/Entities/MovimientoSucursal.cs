/*
 * Log row for a branch movement: the mode, identificador, branch id, date, number of registros and
 * creation audit.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class MovimientoSucursal
    {
        public long idMovimientoSucursal { get; set; }
        public ModoMovimiento modoMovimiento { get; set; }
        public int identificador { get; set; }
        public long idSucursal { get; set; }
        public DateTime fecha { get; set; }
        /// <summary>
        /// Defaults to 0 when not set.
        /// </summary>
        public int registros { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
    }
}
