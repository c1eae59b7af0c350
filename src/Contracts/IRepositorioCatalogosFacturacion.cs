/*
 * Declares read access to the CFDI catalogs used for invoicing, with the generic repository typed
 * on CfdiTipoComprobante. Each catalog method takes esCombo, and the tax-rate and postal-code
 * catalogs narrow further by string keys. Catalog reads take no TipoConexion, while the
 * postal-code colonia save and the lookup by id do.
 */
using Common.FacturacionCommon;
using Common.ValueObjects;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
   public interface IRepositorioCatalogosFacturacion : IRepositorioGenerico<CfdiTipoComprobante>
   {
      IEnumerable<CfdiTipoComprobante> catalogoTipoComprobante(bool esCombo);
      IEnumerable<CfdiFormaPago> catalogoFormaPago(bool esCombo);
      IEnumerable<CfdiMetodoPago> catalogoMetodoPago(bool esCombo);
      IEnumerable<CfdiMoneda> catalogoMoneda(bool esCombo);
      IEnumerable<CfdiRegimen> catalogoRegimenFiscal(bool esCombo);
      IEnumerable<CfdiUso> catalogoUsoCfdi(bool esCombo);
      /// <summary>
      /// Unlike the catalogs, the emisor is fetched per sucursal by idSucursal rather than with
      /// esCombo.
      /// </summary>
      CfdiEmisor emisorCfdi(long idSucursal);
      IEnumerable<CfdiMotivoCancelacion> catalogoMotivoCancelacion(bool esCombo);
      IEnumerable<CfdiExportacion> catalogoExportacion(bool esCombo);
      IEnumerable<CfdiObjetoImpuesto> catalogoObjetoImpuesto(bool esCombo);
      IEnumerable<CfdiUnidad> catalogoUnidad(bool esCombo);
      IEnumerable<CfdiImpuesto> catalogoImpuesto(bool esCombo);
      IEnumerable<CfdiTipoFactor> catalogoTipoFactor(bool esCombo);
      /// <summary>
      /// Narrowed by an impuesto code and a factor code string in addition to esCombo.
      /// </summary>
      IEnumerable<CfdiTasaCuota> catalogoTasaCuota(bool esCombo, string impuesto, string factor);
      IEnumerable<CfdiCodigoPostal> catalogoColoniasCodigoPostal(bool esCombo, string codigoPostal);
      /// <summary>
      /// Saves a CfdiCodigoPostal entry and returns a long; codigoPostalPorId reads one back by a
      /// long id.
      /// </summary>
      long guardarColoniaContpaqi(CfdiCodigoPostal cfdiCodigoPostal, TipoConexion tipoConexion);
      CfdiCodigoPostal codigoPostalPorId(long idCodigoPostal, TipoConexion tipoConexion);
   }
}
