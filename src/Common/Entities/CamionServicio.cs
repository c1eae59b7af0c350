/*
 * Scheduled truck service with an int periodicidad and audit fields. CODIGO_MODELO is get-only and
 * fixed at "32".
 */
using System;

namespace Common.Entities
{
    public class CamionServicio
    {
        public string CODIGO_MODELO { get; } = "32";

        public long idServicioCamion { get; set; }
        public long idCamion { get; set; }
        public string descripcion { get; set; }
        public int periodicidad { get; set; }
        public string usuarioCreacion { get; set; }
        public DateTime fechaCreacion { get; set; }
        public string usuarioModificacion { get; set; }
        public DateTime fechaModificacion { get; set; }
    }
}
