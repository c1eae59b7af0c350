/*
 * Declares data access for CalendarioClasificacion records and for CalendarioCompras entries, on
 * top of the generic add, remove, update and list members inherited from IRepositorioGenerico.
 * Each member declared here takes a TipoConexion, so the caller picks the connection on every
 * call. Results come back either as entities, as a List, or as untyped DataTable rows that the
 * caller must read by column.
 */
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;
using System.Data;

namespace DataAccess.Contracts
{
   public interface IRepositorioCalendarioClasificacion : IRepositorioGenerico<CalendarioClasificacion>
   {
      CalendarioClasificacion obtenerUltimaClasificacion(TipoConexion tipoConexion);
      DataTable procesarInformacion(CalendarioClasificacion calendarioClasificacion, TipoConexion tipoConexion);
      /// <summary>
      /// Receives the summed percentage together with the product, classification text, product and
      /// sucursal ids, and returns a long.
      /// </summary>
      long actualizarClasificacionPorcentaje(double sumaPorcentaje, int idProductoClasificacion, string clasificacion, long idProducto, long idSucursal, TipoConexion tipoConexion);
      int guardarCalendarioCompras(CalendarioCompras calendarioCompras, TipoConexion tipoConexion);
      List<CalendarioCompras> listaCalendarioCompras(CalendarioCompras calendarioCompras, TipoConexion tipoConexion);
      DataTable proveedorCompras(CalendarioCompras calendarioCompras, TipoConexion tipoConexion);
      CalendarioCompras obtenerCalendarioCompras(CalendarioCompras calendarioCompras, TipoConexion tipoConexion);
      int eliminarCalendarioCompras(CalendarioCompras calendarioCompras, TipoConexion tipoConexion);
   }
}
