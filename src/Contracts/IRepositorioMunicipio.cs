/*
 * Adds Municipio reads: the full catalogo, a catalogo by int idEstado with esCombo, and one
 * Municipio by int id.
 */
using Common.Catalogs;
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts {
    public interface IRepositorioMunicipio:IRepositorioGenerico<Municipio> {
        IEnumerable<CatalogoMunicipio> catalogo();
        IEnumerable<CatalogoMunicipio> catalogo(int idEstado, bool esCombo);
        Municipio municipioPorId(int idMunicipio);
    }
}
