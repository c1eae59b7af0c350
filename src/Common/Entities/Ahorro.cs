/*
 * Employee savings record: a planned amount and a saved amount, an omission window, the branch, an
 * EstatusAhorro status and a list of detail rows, plus audit fields. CODIGO_MODELO is get-only and
 * fixed at "89".
 */
using System;
using System.Collections.Generic;
using Common.ValueObjects;

namespace Common.Entities
{
    public class Ahorro
    {
        public string CODIGO_MODELO { get; } = "89";

        public long idAhorro { get; set; }
        public Empleado empleado { get; set; }
        public string empleadoStr { get; set; }
        public DateTime fechaInicio { get; set; }
        public DateTime fechaUltimoMovimiento { get; set; }
        public double montoAhorro { get; set; }
        public double montoAhorrado { get; set; }
        /// <summary>
        /// inicioOmision and finOmision stay DateTime.MinValue when no omission window is assigned.
        /// </summary>
        public DateTime inicioOmision { get; set; }
        public DateTime finOmision { get; set; }
        public Sucursal sucursal { get; set; }
        public string autoriza { get; set; }
        public string comentarios { get; set; }
        public EstatusAhorro estatus { get; set; }
        public bool actualizarSoloEstatus { get; set; }
        /// <summary>
        /// detalles starts as null and must be assigned before any detail rows are added.
        /// </summary>
        public List<DetalleAhorro> detalles { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
