/*
 * Extends the generic Requisicion repository with calls that each take an explicit TipoConexion.
 * Requisitions are saved, looked up by example or by origin id, or listed over a date range. Later
 * changes (print number, driver assignment, status rollback and cancellation) each return an int.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioRequisicion : IRepositorioGenerico<Requisicion>
    {
        int guardar(Requisicion requisicion, TipoConexion tipoConexion);

        Requisicion buscar(Requisicion requisicion, TipoConexion tipoConexion);

        /// <summary>
        /// The two dates bound the listing, and the result is catalog rows rather than full
        /// Requisicion entities.
        /// </summary>
        IEnumerable<CatalogoRequisicion> obtenerRequisiciones(DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion);

        Requisicion buscarPorIdOrigen(long idOrigen, TipoConexion tipoConexion);

        int actualizarNumeroImpresion(Requisicion requisicion, TipoConexion tipoConexion);

        int asignarChofer(Requisicion requisicion, TipoConexion tipoConexion);

        int regresarEstatus(Requisicion requisicion, TipoConexion tipoConexion);

        int cancelarRequisicion(Requisicion requisicion, TipoConexion tipoConexion);
    }
}
