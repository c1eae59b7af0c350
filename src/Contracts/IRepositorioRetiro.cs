/*
 * Extends the generic Retiro repository with daily withdrawal handling. A RetiroDiario is saved or
 * looked up and returned, and single Retiro records are saved and listed for a given RetiroDiario.
 * A DataTable of income details comes from an int identifier and a cut user.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Data;

namespace DataAccess.Contracts
{
    public interface IRepositorioRetiro : IRepositorioGenerico<Retiro>
    {
        RetiroDiario guardarRetiroDiario(RetiroDiario retiroDiario, TipoConexion tipoConexion);

        RetiroDiario buscarRetiroDiario(RetiroDiario retiroDiario, TipoConexion tipoConexion);

        int guardarRetiro(Retiro retiro, TipoConexion tipoConexion);

        /// <summary>
        /// The RetiroDiario passed in is the key that selects which Retiro records are returned.
        /// </summary>
        IEnumerable<Retiro> buscarRetirosDiarios(RetiroDiario retiroDiario, TipoConexion tipoConexion);

        int actualizarNumeroImpresion(Retiro retiro, TipoConexion tipoConexion);

        DataTable detallesIngresos(int identificador, string usuarioCorte, TipoConexion tipoConexion);
    }
}
