/*
 * Damaged-material row linking an origin id and name to a destination id and name, with an
 * EstatusMaterialDaniado status and a creation time.
 */
using System;
using Common.ValueObjects;

namespace Common.Catalogs
{
    public class CatalogoMaterialDaniado
    {
        public long idMaterialDaniado { get; set; }
        public int consecutivo { get; set; }
        public long idOrigen { get; set; }
        public string origen { get; set; }
        public long idDestino { get; set; }
        public string destino { get; set; }
        public EstatusMaterialDaniado estatus { get; set; }
        public DateTime fechaCreacion { get; set; }
    }
}
