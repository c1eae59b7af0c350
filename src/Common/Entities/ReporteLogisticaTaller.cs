/*
 * Data holder for a report tied to a camion by its id and internal code. It carries place, fault
 * text, status, driver id, phone, two flags and audit fields, with no behavior.
 */
using System;
using Common.ValueObjects;

namespace Common.Entities
{
    public class ReporteLogisticaTaller
    {
        public int idReporteLogisticaTaller { get; set; }
        public int consecutivo { get; set; }
        public long idCamion { get; set; }
        public string codigoInternoCamion { get; set; }
        /// <summary>
        /// lugar is an int and lugarStr is a string; they are set independently, so nothing keeps
        /// the text matching the number.
        /// </summary>
        public int lugar { get; set; }
        public string lugarStr { get; set; }
        public string urlMaps { get; set; }
        public string fallaGeneral { get; set; }
        public string posibleFalla { get; set; }
        public string comentarios { get; set; }
        public EstatusReporteLogistica estatus { get; set; }
        public long idChofer { get; set; }
        public string telefono { get; set; }
        public bool cargado { get; set; }
        public bool noOrillado { get; set; }
        /// <summary>
        /// Held as a string, unlike the numeric ids elsewhere in this class.
        /// </summary>
        public string ordenTaller { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
