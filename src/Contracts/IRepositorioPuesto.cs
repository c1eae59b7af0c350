using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clase que contiene las operaciones del repositorio del puesto
    /// </summary>
    public interface IRepositorioPuesto : IRepositorioGenerico<Puesto>
    {
        /// <summary>
        /// Cargar el catalogo de los puestos 
        /// </summary>
        /// <param name="esCombo">Identifica si el catalogo es para un control combo</param>
        IEnumerable<Puesto> catalogo(bool esCombo);
    }
}
