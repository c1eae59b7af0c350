/*
 * Adds ConfiguracionImpresoras lookups keyed by nombreEquipo, and a removal keyed by
 * idConfiguracion plus elementoImpresion that returns a bool rather than the generic int.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioConfiguracionImpresoras: IRepositorioGenerico<ConfiguracionImpresoras>
    {
        IEnumerable<ConfiguracionImpresoras> impresorasEquipo(string nombreEquipo);
        bool eliminiarImpresora(int idConfiguracion, string elementoImpresion);
    }
}
