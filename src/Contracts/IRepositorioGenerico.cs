/*
 * Base contract that each repository in these files extends: entityAdd and entityUpdate return a
 * long, entityRemove takes a long id and returns an int, and only entityList omits TipoConexion.
 */
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioGenerico<Entity> where Entity : class
    {
        long entityAdd(Entity entity, TipoConexion tipoConexion);
        int entityRemove(long id, TipoConexion tipoConexion);
        long entityUpdate(Entity entity, TipoConexion tipoConexion);
        IEnumerable<Entity> entityList();
    }
}
