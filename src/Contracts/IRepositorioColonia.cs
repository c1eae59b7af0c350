/*
 * Adds Colonia reads to the generic repository: catalogs, one Colonia by long id, and
 * ParametroColonia for a kilometros value.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioColonia : IRepositorioGenerico<Colonia>
    {
        IEnumerable<CatalogoColonia> catalogo();
        IEnumerable<CatalogoColonia> catalogo(int idMunicipio, bool esCombo);
        Colonia coloniaPorId(long idColonia, TipoConexion tipoConexion);
        ParametroColonia parametrosColonia(double kilometros, TipoConexion tipoConexion);
        /// <summary>
        /// Returns an int for a whole Colonia and takes no TipoConexion, unlike coloniaPorId and
        /// parametrosColonia.
        /// </summary>
        int validarAltaEditaZona(Colonia colonia);
    }
}
