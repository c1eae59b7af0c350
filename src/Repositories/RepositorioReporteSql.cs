/*
 * Runs SQL Server queries from ConsultaReporteSql through the base class's ExecuteReadersSql,
 * after rebuilding the inherited sqlParameters list for each call. It produces an invoice report
 * for a date range and concept. It reports which product codes the query does not return. It reads
 * product count and amount totals for one invoice identified by series and folio.
 */
#region






using System;

using System.Collections.Generic;

using System.Linq;


using Common.Entities;

using Common.Querys;

using DataAccess.Contracts;

using System.Data;

using System.Data.SqlClient;

using Common.Objetos;



#endregion

namespace DataAccess.Repositories
{
    public class RepositorioReporteSql:RepositorioMaestro, IRepositorioReporteSql
    {
        public RepositorioReporteSql()

        {
        }

        /// <summary>
        /// The dates are sent as yyyy-MM-dd text, so any time part is dropped. The result table is
        /// stored on the same DTO that is returned.
        /// </summary>
        public ReporteSqlDTO reporteFacturas(ReporteSqlDTO reporteSqlDTO)
        {
            sqlParameters = new List<SqlParameter>();
            sqlParameters.Add(new SqlParameter("@fechaInicio", reporteSqlDTO.fechaInicio.ToString("yyyy-MM-dd")));
            sqlParameters.Add(new SqlParameter("@fechaFin", reporteSqlDTO.fechaFin.ToString("yyyy-MM-dd")));
            sqlParameters.Add(new SqlParameter("@concepto", reporteSqlDTO.concepto));
            
            var resp = ExecuteReadersSql(new ConsultaReporteSql().reporteFacturas().ToString());

            reporteSqlDTO.reporte = resp;

            return reporteSqlDTO;
        }

        public List<string> validarProductosExistentes(List<string> codigosProducto)
        {
            List<string> listaExistente = new List<string>();
            List<string> novalidados = new List<string>();

            sqlParameters = new List<SqlParameter>();
            List<string> nombresParametros = new List<string>();
            int indice = 0;
            foreach (var codigo in codigosProducto)
            {
                string nombre = "@codigo" + indice++;
                nombresParametros.Add(nombre);
                // Single quotes are removed from each value, and the comparison below uses the
                // same stripped form so the two sides match.
                sqlParameters.Add(new SqlParameter(nombre, codigo.Replace("'", "")));
            }

            // Only the joined parameter names go into the query text. The code values travel as
            // parameters.
            var resp = ExecuteReadersSql(new ConsultaReporteSql().validarProductosExistentes(string.Join(",", nombresParametros)).ToString());

            if (resp != null && resp.Rows.Count > 0)
            {
                foreach (DataRow dr in resp.Rows)
                {
                    listaExistente.Add(dr["CCODIGOPRODUCTO"].ToString());
                }
            }
            


            // A missing code that appears twice in the input also appears twice in the result.
            foreach( var codigo in codigosProducto.Select(x=>x.Replace("'","")).ToList())
            {
                if(!listaExistente.Contains(codigo))
                {
                    novalidados.Add(codigo);
                }
            }

            return novalidados;
        }

        /// <summary>
        /// Returns the product count and the two totals for the invoice with this series and folio,
        /// or null when the query gives no row.
        /// </summary>
        public ValidacionFacturaMontosDTO validacionTotales(string serie, string folio)
        {
            ValidacionFacturaMontosDTO validacionFactura = null;
            sqlParameters = new List<SqlParameter>();
            sqlParameters.Add(new SqlParameter("@serie", serie));
            sqlParameters.Add(new SqlParameter("@folio", folio));

            var resp = ExecuteReadersSql(new ConsultaReporteSql().validacionTotales().ToString());

            if (resp != null && resp.Rows.Count > 0)
            {
                DataRow dr = resp.Rows[0];
                validacionFactura = new ValidacionFacturaMontosDTO
                {
                    cuantosProductos = int.Parse(dr["cuantosProductos"].ToString()),
                    totalMovimientos =double.Parse(dr["totalMovimientos"].ToString()),
                    totalDocumento = double.Parse(dr["totalDocumento"].ToString())
                };

            }

            return validacionFactura;
        }

    }
}
