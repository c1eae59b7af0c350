/*
 * Adds Ciudad reads to the generic repository: all of them, those of one int idEstado with
 * esCombo, or a single Ciudad by int id.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts {
    public interface IRepositorioCiudad : IRepositorioGenerico<Ciudad>
    {
        IEnumerable<Ciudad> catalogo();
        IEnumerable<Ciudad> catalogo(int idEstado, bool esCombo);
        Ciudad ciudadPorId(int idCiudad);
    }
}
