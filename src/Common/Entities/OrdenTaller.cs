/*
 * Workshop order for a Camion: type, scheduling, wait time, status, branch and reported faults. It
 * also holds revision data (place, unit status, classification, quick diagnosis, dates), flow
 * state, a linked OrdenTallerRevision and audit fields.
 */
using System;
using System.Collections.Generic;
using Common.ValueObjects;

namespace Common.Entities
{
    public class OrdenTaller
    {
        public string CODIGO_MODELO { get; } = "36";

        public long idOrdenTaller { get; set; }
        public int consecutivo { get; set; }
        public Camion camion { get; set; }
        /// <summary>
        /// Stored separately from camion, so it can be read without loading the Camion object; the
        /// class does not keep them in sync.
        /// </summary>
        public string codigoInternoCamion { get; set; }
        public DateTime fechaOrden { get; set; }
        public TipoOrdenTaller tipoOrden { get; set; }
        public string observaciones { get; set; }
        public TipoProgramacionTaller tipoProgramacion { get; set; }
        public int tiempoEspera { get; set; }
        public EstatusOrdenTaller estatus { get; set; }
        public Sucursal sucursal { get; set; }
        public List<FallaGeneralTaller> fallas { get; set; }
        /// <summary>
        /// A bool beside the fallas list; the class itself does not consult it when fallas is set.
        /// </summary>
        public bool noAgregarFallas { get; set; }
        public long idChofer { get; set; }
        public LugarRevision lugarRevision { get; set; }
        public EstatusUnidadRevisionRapida estatusUnidad { get; set; }
        public ClasificacionRevisionRapida clasificacion { get; set; }
        public string diagnosticoRapido { get; set; }
        public DateTime fechaRevision { get; set; }
        public DateTime fechaEntrega { get; set; }
        /// <summary>
        /// A plain string next to the order data; nothing in the class uses it.
        /// </summary>
        public string filtro { get; set; }
        public FlujoOrdenTaller flujo { get; set; }
        public OrdenTallerRevision ordenTallerRevision { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
