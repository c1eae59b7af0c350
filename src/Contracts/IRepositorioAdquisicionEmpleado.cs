using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Interface de acceso a datos de la entidad AdquisicionEmpleado
    /// </summary>
    public interface IRepositorioAdquisicionEmpleado : IRepositorioGenerico<AdquisicionEmpleado>
    {
        /// <summary>
        /// Returns a sequence rather than a list, so callers needing a count or repeated passes
        /// should materialize it first.
        /// </summary>
        IEnumerable<AdquisicionEmpleado> listadoAdquisicion(long idEmpleado, EstatusAdquisicion estatusAdquisicion, TipoConexion tipoConexion);
        AdquisicionEmpleado buscarAdquisicionPorId(long idAdquisicionEmpleado, TipoConexion tipoConexion);
    }

}
