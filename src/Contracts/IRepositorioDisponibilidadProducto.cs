/*
 * Adds a DisponibilidadProducto catalogo query, switched by esCombo, to the generic repository.
 */
using Common.Entities;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
   public interface IRepositorioDisponibilidadProducto : IRepositorioGenerico<DisponibilidadProducto>
   {
      IEnumerable<DisponibilidadProducto> catalogo(bool esCombo);
   }
}
