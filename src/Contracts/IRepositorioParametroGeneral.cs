using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Clase que contiene las operaciones del repositorio de los parametro general
    /// </summary>
    public interface IRepositorioParametroGeneral : IRepositorioGenerico<ParametroGeneral>
    {
        /// <summary>
        /// Lista de parametros activos
        /// </summary>
        List<string> parametrosActivos();
    }
}
