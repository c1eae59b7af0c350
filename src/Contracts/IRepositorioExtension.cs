/*
 * Repository contract for Extension that adds nothing to the generic repository interface.
 */
using Common.Entities;

namespace DataAccess.Contracts
{
    public interface IRepositorioExtension : IRepositorioGenerico<Extension>
    {
    }
}
