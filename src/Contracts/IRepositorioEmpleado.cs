/*
 * Declares Empleado data access: a catalogo per sucursal, lookup by id or by codigoInterno, a
 * status change, string codes read from the store, and CatalogoChofer catalogs filtered by puesto.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioEmpleado : IRepositorioGenerico<Empleado>
    {
        IEnumerable<CatalogoEmpleado> catalogo(long idSucursal, TipoConexion tipoConexion);
        Empleado empleadoPorId(long idEmpleado, TipoConexion tipoConexion);
        IEnumerable<CatalogoChofer> catalogoEmpleadosPorPuesto(Puesto puesto, bool esCombo, TipoConexion tipoConexion);
        /// <summary>
        /// Overload that takes a List of int puesto ids instead of one Puesto; both overloads
        /// return CatalogoChofer rows.
        /// </summary>
        IEnumerable<CatalogoChofer> catalogoEmpleadosPorPuesto(List<int> puestos, bool esCombo, TipoConexion tipoConexion);
        Empleado buscarEmpleadoPorCodigo(string codigoInterno, TipoConexion tipoConexion);
        bool cambiarEstatusEmpleado(long idEmpleado, EstatusEmpleado estatus, TipoConexion tipoConexion);
        /// <summary>
        /// Takes no key other than the connection and returns a string.
        /// </summary>
        string obtenerCodigoEmpleado(TipoConexion tipoConexion);
        string obtenerBuscarClavePersonal(string clavePersonal, TipoConexion tipoConexion);
    }
}
