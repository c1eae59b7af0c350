using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clase que contiene las operaciones del repositorio del pais.
    /// </summary>
    public interface IRepositorioPais : IRepositorioGenerico<Pais>
    {
        /// <summary>
        /// Buscar el catalogo de Paises
        /// </summary>
        /// <param name="esCombo">Identifica si el catalogo es para un control combo</param>
        /// <param name="textoNacionalidad">Identifica el texto que hay que remplazar</param>
        IEnumerable<Pais> catalogo(bool esCombo, string textoNacionalidad);
    }
}
