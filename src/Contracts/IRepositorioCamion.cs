/*
 * Declares data access for Camion records and two child collections, CamionRefaccion and
 * CamionServicio, whose lists are fetched by idCamion. Catalog reads return CatalogoCamion rows,
 * with an overload that adds esCombo. Refaccion writes return int while servicio writes return
 * long. buscarCamionPorCodigo and existeCamionRefaccion answer only with a bool.
 */
using Common.Catalogs;
using Common.Entities;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
   public interface IRepositorioCamion : IRepositorioGenerico<Camion>
   {
      IEnumerable<CatalogoCamion> catalogo(TipoConexion tipoConexion);
      IEnumerable<CatalogoCamion> catalogo(bool esCombo, TipoConexion tipoConexion);
      Camion camionPorId(long idCamion, TipoConexion tipoConexion);
      /// <summary>
      /// Returns only a bool for the codigoInterno, not the matching Camion; camionPorId is the
      /// lookup that yields an entity.
      /// </summary>
      bool buscarCamionPorCodigo(string codigoInterno, TipoConexion tipoConexion);
      List<CamionRefaccion> refaccionesCamion(long idCamion, TipoConexion tipoConexion);
      int guardarCamionRefaccion(CamionRefaccion camionRefaccion, TipoConexion tipoConexion);
      int actualizarCantidadCamionRefaccion(CamionRefaccion camionRefaccion, TipoConexion tipoConexion);
      int eliminarCamionRefaccion(CamionRefaccion camionRefaccion, TipoConexion tipoConexion);
      /// <summary>
      /// Checks a whole CamionRefaccion and returns a bool, separate from guardarCamionRefaccion.
      /// </summary>
      bool existeCamionRefaccion(CamionRefaccion camionRefaccion, TipoConexion tipoConexion);
      List<CamionServicio> serviciosCamion(long idCamion, TipoConexion tipoConexion);
      long guardarServicioCamion(CamionServicio camionServicio, TipoConexion tipoConexion);
      long actualizarServicioCamion(CamionServicio camionServicio, TipoConexion tipoConexion);
      CamionServicio obtenerServicioCamion(long idServicioCamion, TipoConexion tipoConexion);
   }
}
