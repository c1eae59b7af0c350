/*
 * Carries a remision's identity and display settings: id, consecutive and quote number, its
 * catalog type, soloRemision and soloLectura flags, trip number, a date range, sales status and a
 * vieneDeRehabilitar flag.
 */
using Common.ValueObjects;
using Common.Catalogs;
using System;

namespace Common.Objetos
{
    public class RemisionDTO
    {
        public long idRemision { get; set; }
        public int consecutivo { get; set; }
        public int numeroCotizacion { get; set; }
        public CatalogoTipoRemision tipoRemision { get; set; }
        public bool soloRemision { get; set; }
        public bool soloLectura { get; set; }
        public int numeroViaje { get; set; }
        public DateTime fechaInicio { get; set; }
        public DateTime fechaFin { get; set; }
        public EstatusVentas estatus { get; set; }
        public bool vieneDeRehabilitar { get; set; }
    }
}
