/*
 * Data holder for a Requisicion with origin and destination Sucursal and Area pairs. It carries
 * source id, consecutive and date fields, a status, a chofer Empleado, a Camion, audit fields and
 * its ProductoRequisicion lines, and it has no behavior.
 */
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    public class Requisicion
    {
        /// <summary>
        /// Settable, so callers may replace this default.
        /// </summary>
        public string CODIGO_MODELO { get; set; } = "23";
        public long idRequisicion { get; set; }
        public int consecutivo { get; set; }
        public OrigenRequisicion origen { get; set; }
        /// <summary>
        /// idOrigen, consecutivoOrigen and fechaOrigen sit beside origen as plain values; nothing
        /// here checks that they agree with it.
        /// </summary>
        public long idOrigen { get; set; }
        public int consecutivoOrigen { get; set; }
        public DateTime fechaOrigen { get; set; }
        public Sucursal sucursalOrigen { get; set; }
        public Area areaOrigen { get; set; }
        public Sucursal sucursalDestino { get; set; }
        public Area areaDestino { get; set; }
        public string solicita { get; set; }
        public DateTime fechaRequerida { get; set; }
        public EstatusRequisicion estatus { get; set; }
        public string comentarios { get; set; }
        public string comentariosEstatus { get; set; }
        /// <summary>
        /// A third Sucursal beside sucursalOrigen and sucursalDestino. Each is an independent
        /// reference that may be null.
        /// </summary>
        public Sucursal sucursal { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public string usuarioModificacion { get; set; }
        public int numeroImpresion { get; set; }
        public Empleado chofer { get; set; }
        public Camion camion { get; set; }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<ProductoRequisicion> productosRequisicion { get; set; }
    }
}
