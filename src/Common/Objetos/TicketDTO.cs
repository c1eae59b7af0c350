/*
 * A ticket's id, an identifier, its consecutive number and EstatusVentas status.
 */
using Common.ValueObjects;

namespace Common.Objetos
{
    public class TicketDTO
    {
        public long idTicket { get; set; }
        public int identificador { get; set; }
        public int consecutivo { get; set; }
        public EstatusVentas estatus { get; set; }
    }
}
