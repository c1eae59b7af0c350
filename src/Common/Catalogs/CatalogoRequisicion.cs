/*
 * Requisition row linking an origin id and name to a destination id and name, with an
 * EstatusRequisicion status, comments and a creation time.
 */
using Common.ValueObjects;
using System;

namespace Common.Catalogs
{
    public class CatalogoRequisicion
    {
        public long idRequisicion { get; set; }
        public int consecutivo { get; set; }
        public long idOrigen { get; set; }
        public string origen { get; set; }
        public long idDestino { get; set; }
        public string destino { get; set; }
        public EstatusRequisicion estatus { get; set; }
        public string comentarios { get; set; }
        public DateTime fechaCreacion { get; set; }
    }
}
