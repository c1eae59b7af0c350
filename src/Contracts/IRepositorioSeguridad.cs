/*
 * Declares security operations on users and permissions. Login, password validation and
 * authorization against a named permission each return a string. A user's permissions and branches
 * are read as string lists, and permissions are granted or removed by name with no return value.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioSeguridad
    {
        string login(string usuario, string password);

        IEnumerable<Permiso> listaMenusPermisos(string padre);

        List<string> obtenerPermisos(string username, TipoConexion tipoConexion);

        void asignarPermiso(string usuario, string permiso);

        void eliminarPermiso(string usuario, string permiso);

        string autorizar(string usuario, string password, string permisoValidar);

        List<string> obtenerSucursales(string usuario, TipoConexion tipoConexion);

        string validacionPassword(string usuario, string password);
    }
}
