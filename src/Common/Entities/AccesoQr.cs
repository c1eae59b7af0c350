/*
 * A QR access record for an order trip at a branch. It holds the order id, consecutive and trip
 * number, EstatusQr status and Prioridad, plus display text: title, client, type, a view caption,
 * details and a maps link.
 */
using Common.ValueObjects;
using System;

namespace Common.Entities
{
    public class AccesoQr
    {
        public long idAccesoQr { get; set; }
        public long idRemision { get; set; }
        public int consecutivo { get; set; }
        public int numeroViaje { get; set; }
        public long idSucursal { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
        public EstatusQr estatus { get; set; }
        public string titulo { get; set; }
        public string cliente { get; set; }
        public string tipo { get; set; }
        public string textoVer { get; set; }
        public string detalles { get; set; }
        /// <summary>
        /// The maps link is a plain string; nothing here checks its format.
        /// </summary>
        public string urlMaps { get; set; }
        public Prioridad prioridad { get; set; }
    }
}
