/*
 * Extends the generic Usuario repository with lookup by id, a string listing for a list of
 * puestos, and password and atiende updates that each return a bool.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioUsuario : IRepositorioGenerico<Usuario>
    {
        Usuario usuarioPorId(long idUsuario, TipoConexion tipoConexion);

        IEnumerable<string> usuariosPorPuesto(List<int> puestos, bool esCombo);

        bool actualizarPassword(long idUsuario, string password);

        bool actualizarAtiende(long idUsuario, string atiende);
    }
}
