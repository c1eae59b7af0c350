/*
 * Stores one client incident with its status, type, monto, description and consecutivoRemision. It
 * has two Sucursal references: sucursal for the record and sucursalEstatus beside the status
 * comment. Audit fields use the usuario/fecha pairs found across these entities.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class IncidenciaCliente
    {
        /// <summary>
        /// Get-only with an initializer, so each instance carries this fixed string and it cannot
        /// be reassigned.
        /// </summary>
        public string CODIGO_MODELO { get; } = "11";
        public long idIncidenciaCliente { get; set; }
        public Cliente cliente { get; set; }
        public EstatusIncidenciaCliente estatus { get; set; }
        public TipoIncidenciaCliente tipo { get; set; }
        public int consecutivoRemision { get; set; }
        public double monto { get; set; }
        public string descripcion { get; set; }
        public Sucursal sucursal { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public string comentarioEstatus { get; set; }
        public Sucursal sucursalEstatus { get; set; }
    }
}
