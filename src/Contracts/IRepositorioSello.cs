/*
 * Extends the generic repository typed on Area with folder and branch structure calls.
 * EstructuraCarpetas are read under a parent level. EstructuraSucursal records are saved, read by
 * code, by parent or by filter, and updated through three separate calls that each return a bool.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioSello : IRepositorioGenerico<Area>
    {
        List<EstructuraCarpetas> obtenerEstructura(string nivelPadre);

        EstructuraSucursal guardarEstructuraSucursal(EstructuraSucursal estructuraSucursal);

        List<EstructuraSucursal> obtenerEstructuraSucursal(string sucursalPadre, string padre, bool todos);

        List<EstructuraSucursal> filtroEstructuraSucursal(string filtro, string codigoPrincipal);

        EstructuraSucursal obtenerEstructuraSucursal(string codigo);

        bool actualizarEstructuraSucursal(EstructuraSucursal estructuraSucursal);

        bool actualizarEstructuraAvance(EstructuraSucursal estructuraSucursal);

        bool actualizarEstructuraEliminar(EstructuraSucursal estructuraSucursal);
    }
}
