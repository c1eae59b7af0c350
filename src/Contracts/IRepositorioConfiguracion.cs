/*
 * Declares access to configuration data: the TipoEquipo records, their save and update, mail
 * settings looked up by a string codigo, and the mail addresses of a sucursal. None of the members
 * declared here takes a TipoConexion.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioConfiguracion : IRepositorioGenerico<Configuracion>
    {
        TipoEquipo obtenerTipoEquipo();
        TipoEquipo obtenerServidor();
        int guardarTipoEquipo(TipoEquipo tipoEquipo);
        int actualizarTipoEquipo(TipoEquipo tipoEquipo);
        ConfiguracionCorreo configuracionCorreo(string codigo);
        List<CorreoSucursal> correosSucursal(long idSucursal);
    }
}
