/*
 * Repository contract for Auditoria that adds nothing to the generic repository interface.
 */
using Common.Entities;

namespace DataAccess.Contracts
{
    public interface IRepositorioAuditoria : IRepositorioGenerico<Auditoria>
    {
    }
}
