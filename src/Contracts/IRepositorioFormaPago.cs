/*
 * Repository contract for FormaPago that adds nothing to the generic repository interface.
 */
using Common.Entities;

namespace DataAccess.Contracts
{
    public interface IRepositorioFormaPago : IRepositorioGenerico<FormaPago>
    {
    }
}
