/*
 * Extends the generic SegmentoCliente repository with a parameterless catalogo listing.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioSegmentoCliente : IRepositorioGenerico<SegmentoCliente>
    {
        IEnumerable<SegmentoCliente> catalogo();
    }
}
