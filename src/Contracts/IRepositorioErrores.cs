/*
 * Repository contract for Error that adds nothing to the generic repository interface.
 */
using Common.Entities;

namespace DataAccess.Contracts
{
    public interface IRepositorioErrores : IRepositorioGenerico<Error>
    {
    }
}
