/*
 * Declares Devolucion access where guardar and cancelar hand back a DevolucionDTO and buscar takes
 * one, so DTOs travel in and out around the entity. Checks against other documents are keyed by an
 * ElementoDevolucion kind plus idElemento.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using System.Data;

namespace DataAccess.Contracts
{
   public interface IRepositorioDevolucion : IRepositorioGenerico<Devolucion>
   {
      DevolucionDTO guardar(Devolucion devolucion, TipoConexion tipoConexion);
      Devolucion buscar(DevolucionDTO devolucionDTO, TipoConexion tipoConexion);
      bool existeDevolucion(ElementoDevolucion elemento, long idElemento, TipoConexion tipoConexion);
      /// <summary>
      /// Uses the same ElementoDevolucion and idElemento keys as existeDevolucion, but returns
      /// per-product rows as a DataTable.
      /// </summary>
      DataTable cantidadDevueltaProducto(ElementoDevolucion elemento, long idElemento, TipoConexion tipoConexion);
      DevolucionDTO cancelar(Devolucion devolucion, TipoConexion tipoConexion);
      long cambiarEstatusFinanciero(Devolucion devolucion, TipoConexion tipoConexion);
   }
}
