/*
 * Extends the generic Ticket repository. Saving returns a TicketDTO, and later calls act on a
 * ticket id or entity to update the print number, cancel, mark it paid with an EstatusVentas, or
 * read its status.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;

namespace DataAccess.Contracts
{
    public interface IRepositorioTicket : IRepositorioGenerico<Ticket>
    {
        Ticket getEntityByParameters(Ticket ticket);

        TicketDTO guardar(Ticket ticket);
   
        void actualizarNumeroImpresion(long idTicket);

        long cancelar(Ticket ticket);

        bool pagar(long idTicket, EstatusVentas estatusVentas);

        EstatusVentas obtenerEstatusTicket(long idRemision, long idSucursal, TipoConexion tipoConexion);
    }
}
