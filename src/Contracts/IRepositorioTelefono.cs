/*
 * Extends the generic Telefono repository with listing by entity id and lookup by id. It also
 * declares an existence check on a phone number that receives the record's own id and returns a
 * long.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioTelefono : IRepositorioGenerico<Telefono>
    {
        IEnumerable<Telefono> telefonosEntidad(long idEntidad, TipoConexion tipoConexion);

        long validarTelefonoExistente(string telefono, long idTelefono, TipoConexion tipoConexion);

        Telefono telefonoPorId(long idTelefono, TipoConexion tipoConexion);
    }
}
