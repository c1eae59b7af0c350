/*
 * Declares SQL-side report and check lookups: an invoice report, a check of product codes, and
 * validation of totals for one series and folio.
 */
using Common.Objetos;
using System.Collections.Generic;

namespace DataAccess.Contracts
{
    public interface IRepositorioReporteSql
    {
        ReporteSqlDTO reporteFacturas(ReporteSqlDTO reporteSqlDTO);

        /// <summary>
        /// Takes a list of product codes and returns a list of code strings.
        /// </summary>
        List<string> validarProductosExistentes(List<string> codigosProducto);

        ValidacionFacturaMontosDTO validacionTotales(string serie, string folio);
    }
}
