/*
 * Adds a bool existence check for a whole Faltante and a DataTable list filtered by a string
 * estatus.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Data;

namespace DataAccess.Contracts
{
    public interface IRepositorioFaltante : IRepositorioGenerico<Faltante>
    {
        bool validarExistente(Faltante faltante, TipoConexion tipoConexion);
        DataTable listaFaltantes(string estatus, TipoConexion tipoConexion);
    }
}
