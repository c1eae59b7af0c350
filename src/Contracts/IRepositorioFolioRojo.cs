/*
 * Declares FolioRojo checks keyed by an Elemento kind plus idElemento that return int results, and
 * the list of folios for such an element.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioFolioRojo : IRepositorioGenerico<FolioRojo>
    {
        int validarFolioRojo(long idElemento, Elemento elemento, TipoConexion tipoConexion);
        int validarFolioCapturado(long idElemento, Elemento elemento, TipoConexion tipoConexion);
        IEnumerable<FolioRojo> obtenerFoliosRemision(long idElemento, Elemento elemento, TipoConexion tipoConexion);
        /// <summary>
        /// Checks the int folio number on its own, with no Elemento or idElemento.
        /// </summary>
        int validarFolioRojoExistente(int folioRojo, TipoConexion tipoConexion);
    }
}
