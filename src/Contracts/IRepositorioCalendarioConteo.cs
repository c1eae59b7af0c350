/*
 * Adds to the generic CalendarioConteo repository a single lookup that takes a CalendarioConteo
 * and a TipoConexion and returns one CalendarioConteo.
 */
using Common.Entities;
using Common.ValueObjects;

namespace DataAccess.Contracts
{
   public interface IRepositorioCalendarioConteo : IRepositorioGenerico<CalendarioConteo>
   {
      CalendarioConteo listadoCalendario(CalendarioConteo calendarioConteo, TipoConexion tipoConexion);
   }
}
