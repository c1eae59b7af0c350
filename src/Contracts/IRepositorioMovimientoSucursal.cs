/*
 * Declares the exchange of data between sucursales, grouped into regions for remisiones,
 * traspasos, inventario, envios and OT. Several members take an IEnumerable of records plus
 * idSucursal and return only a bool, while others list stored records or compare them with
 * incoming ones. Members without TipoConexion include the bulk inserts, the inventario queries and
 * validarOT.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System;
using System.Collections.Generic;
using System.Data;

namespace DataAccess.Contracts
{
   public interface IRepositorioMovimientoSucursal : IRepositorioGenerico<MovimientoSucursal>
   {
      #region Remisiones
      /// <summary>
      /// Filtered by a ModoMovimiento and an int identificador.
      /// </summary>
      IEnumerable<MovimientoSucursal> listaMovimientos(ModoMovimiento modoMovimiento, int identificador, TipoConexion tipoConexion);
      bool validarEjecucionExistente(long idMovimientoSucursal, TipoConexion tipoConexion);
      void registrarRemisionSucursal(RemisionSucursal remisionSucursal);
      IEnumerable<RemisionSucursal> remisionesSucursal(DateTime fecha, TipoConexion tipoConexion);
      bool insertarRemisionesValidar(IEnumerable<RemisionSucursal> remisiones, long idSucursal);
      /// <summary>
      /// Takes the same remisiones and idSucursal as insertarRemisionesValidar plus a TipoConexion,
      /// and returns ValidarRemisionSucursal entries instead of a bool.
      /// </summary>
      IEnumerable<ValidarRemisionSucursal> remisionesNoExistentes(IEnumerable<RemisionSucursal> remisiones, long idSucursal, TipoConexion tipoConexion);
      /// <summary>
      /// Returns an int rather than the bool of the bulk inserts.
      /// </summary>
      int registrarRemisionSucursalFaltantes(IEnumerable<RemisionSucursal> remisiones, TipoConexion tipoConexion);
      bool insertarRemisionesLectura(IEnumerable<RemisionSucursal> remisiones, long idSucursal);
      IEnumerable<RemisionSucursal> remisionesSucursalPorCliente(long idCliente, TipoConexion tipoConexion);
      #endregion

      #region Traspasos
      bool insertarTraspasoLectura(IEnumerable<TraspasoSucursal> traspasos, long idSucursal);
      /// <summary>
      /// Traspasos are read by fecha together with an int consecutivo.
      /// </summary>
      IEnumerable<TraspasoSucursal> traspasosSucursal(DateTime fecha, int consecutivo, TipoConexion tipoConexion);
      #endregion

      #region Inventario
      /// <summary>
      /// Takes the same mostrarPrecioSucursal switch as inventarioSucursalTabla, which returns a
      /// DataTable instead of CatalogoInventarioSucursales.
      /// </summary>
      IEnumerable<CatalogoInventarioSucursales> inventarioSucursal(bool mostrarPrecioSucursal);
      DataTable inventarioSucursalTabla(bool mostrarPrecioSucursal);
      /// <summary>
      /// Keyed only by idSucursal and returns an int.
      /// </summary>
      int actualizarExistencia(long idSucursal);
      DataTable preciosSucursal();
      #endregion

      #region Envios
      List<ValidarEnvioSucursal> enviosSucursal(long idSucursal, TipoConexion tipoConexion);
      /// <summary>
      /// Takes and returns a List of ValidarEnvioSucursal, the type that enviosSucursal yields.
      /// </summary>
      List<ValidarEnvioSucursal> validarEnvios(List<ValidarEnvioSucursal> listaEnvios, long idSucursal);
      #endregion

      #region OT
      DataTable validarOT(long idSucursal);
      #endregion
   }
}
