using Common.Entities;
using Common.ValueObjects;

namespace DataAccess.Contracts
{
    /// <summary>
    /// Operaciones de la base de datos para persona
    /// </summary>
    public interface IRepositorioPersona : IRepositorioGenerico<Persona>
    {
        /// <summary>
        /// Buscar la persona
        /// </summary>
        /// <param name="idPersona">Identificador de la persona</param>
        /// <param name="tipoConexion">Tipo de conexion</param>
        Persona personaPorId(long idPersona, TipoConexion tipoConexion);
    }
}
