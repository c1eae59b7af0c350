/*
 * Runs the report queries against MySQL and hands the results back, mostly as a DataTable stored
 * in ReporteDTO.reporte, sometimes as typed lists or a dictionary. Nearly every public method
 * follows one sequence: replace the inherited parameters list with values taken from the DTO, with
 * dates as text, then get SQL text from a builder such as ConsultaReporte or name one of two
 * stored procedures, and run it on the Local or Foraneo connection. Because parameters is instance
 * state shared by all methods, it is assigned just before each execute call and the next method
 * overwrites it. A few methods combine results from both connections with DataTable.Merge, and
 * some write rows to the Foraneo side.
 */
using Common.Catalogs;
using Common.Entities;
using Common.Objetos;
using Common.Querys;
using Common.Utils;
using Common.ValueObjects;
using DataAccess.Providers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Implements Contracts.IRepositorioReporte on top of RepositorioMaestro, which supplies the
    /// parameters field and the ExecuteReader, ExecuteReaderParameters, ExecuteReaderSinPK,
    /// ExecuteProcedure and ExecuteNonQuery helpers used below; the only fields declared here are
    /// the two procedure names.
    /// </summary>
    public class RepositorioReporte : RepositorioMaestro, Contracts.IRepositorioReporte
    {
        /// <summary>
        /// Name of the stored procedure run by reporteMovimientos and reporteMovimientosTaller; it
        /// is kept in a StringBuilder and turned into a string at each call.
        /// </summary>
        private StringBuilder procedimientoReporteMovimientos;
        /// <summary>
        /// Name of the stored procedure shared by reporteGraficas, reporteCobrosUsuario and
        /// reporteEntregasChofer; those callers differ in the _Operacion value they pass.
        /// </summary>
        private StringBuilder procedimientoReportesVarios;

        /// <summary>
        /// Sets the two procedure names once per instance; the parameters list used by every method
        /// is inherited, not created here.
        /// </summary>
        public RepositorioReporte()
        {
            procedimientoReporteMovimientos = new StringBuilder("accionesReporteMovimientos");
            procedimientoReportesVarios = new StringBuilder("accionesReportesVarios");
        }

        //Reporte para agenda
        public ReporteDTO reporteGenerico(Reporte reporte, TipoConexion tipoConexion)
        {
            // Thin public entry point; all the work happens in generarReporte.
            return generarReporte(reporte, tipoConexion);
        }

        //Obtiene los datos para el reporte
        private ReporteDTO generarReporte(Reporte reporte, TipoConexion tipoConexion)
        {
            // A new DTO is returned, so the caller's Reporte object is only read, never written.
            ReporteDTO reporteDTO = new ReporteDTO();

            DataTable tbReporte = null;

            // Only the four calendar layouts are handled; any other tipoReporte falls through the
            // switch and the DTO comes back with reporte never assigned.
            switch (reporte.tipoReporte)
            {
                case TipoReporte.Lineal:
                case TipoReporte.Semanal:
                case TipoReporte.Mensual:
                case TipoReporte.Anual:
                    // reporte.sucursal and reporte.ubicacion must be non-null, since both are
                    // dereferenced here; claveUbicacion is bound as @claveUbicacion and also
                    // handed to reporteCalendarioConteo, which shapes the SQL text from it
                    // together with the layout and the two display flags.
                    parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporte.sucursal.idSucursal),
                        new MySql.Data.MySqlClient.MySqlParameter("@claveUbicacion",reporte.ubicacion.claveUbicacion)
                    };

                    // ExecuteReaderParameters receives only the SQL text and the connection, so
                    // the bindings must already sit in the parameters field set just above.
                    tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteCalendarioConteo(reporte.tipoReporte, reporte.muestraExistencia, reporte.mostrarProductosReferenciados, reporte.ubicacion.claveUbicacion).ToString(), tipoConexion);
                    reporteDTO.reporte = tbReporte;

                    break;
            }

            return reporteDTO;
        }

        public ReporteDTO reporteRecalculo(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
                    };
            // The query text takes no arguments, so the branch reaches the database only through
            // the @idSucursal binding.
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteRecalculo().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        public ReporteDTO reporteReorden(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteReorden().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        public ReporteDTO reporteVentas(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteVentas(reporteDTO).ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// idUbicacion reaches the SQL text through the builder instead of as a bound parameter;
        /// only the branch is bound.
        /// </summary>
        public ReporteDTO reporteProductos(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteProductos(reporteDTO.idUbicacion).ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        public ReporteDTO reporteProductoAyB(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idCalendarioClasificacion",reporteDTO.idCalendarioClasificacion),
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteProductoAyB().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Same two bindings as reporteProductoAyB, with the maximos/minimos query text.
        /// </summary>
        public ReporteDTO reporteMaximosMinimos(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idCalendarioClasificacion",reporteDTO.idCalendarioClasificacion),
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteMaximosMinimos().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Branch-only binding with a query text that takes no arguments.
        /// </summary>
        public ReporteDTO reporteReferenciados(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteReferenciados().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// As in reporteProductos, idUbicacion shapes the SQL text and only the branch is bound.
        /// </summary>
        public ReporteDTO reporteValorInventario(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteValorInventario(reporteDTO.idUbicacion).ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Dates are bound as yyyy-MM-dd text, which drops the time of day, so the range is
        /// expressed in whole days; how the end day is treated depends on the comparison inside the
        /// query text.
        /// </summary>
        public ReporteDTO reporteTicketsCancelados(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteTicketsCancelados().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Same three bindings as reporteTicketsCancelados with the remisiones query text.
        /// </summary>
        public ReporteDTO reporteRemisionesCanceladas(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteRemisionesCanceladas().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// detallado is passed to the builder, which produces the SQL text; the bindings are the
        /// same branch and date pair as the two methods above.
        /// </summary>
        public ReporteDTO reporteTicketsRemisionesCancelaciones(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteTicketsRemisionesCancelaciones(reporteDTO.detallado).ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Branch plus yyyy-MM-dd date range, with a query text that takes no arguments.
        /// </summary>
        public ReporteDTO reporteDevoluciones(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                         new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteDevoluciones().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Besides storing the raw table in reporteDTO.reporte, converts each row into a
        /// CatalogoPedidosCliente; with a null table or no rows it returns an empty list and leaves
        /// reporte as it was.
        /// </summary>
        public IEnumerable<CatalogoPedidosCliente> reporteRemisionesPorCliente(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            List<CatalogoPedidosCliente> listado = new List<CatalogoPedidosCliente>();

            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };
            // Client, segment, address and desdeInicio go into the SQL text through the builder;
            // only branch and dates are bound.
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteRemisionesPorCliente(reporteDTO.idCliente, reporteDTO.idSegmentoCliente, reporteDTO.idDomicilio, reporteDTO.desdeInicio).ToString(), tipoConexion);

            if (tbDatos != null && tbDatos.Rows.Count > 0)
            {
                reporteDTO.reporte = tbDatos;

                string zona = "";

                foreach (DataRow dr in tbDatos.Rows)
                {
                    // A blank or whitespace-only zone becomes an empty prefix, otherwise the raw
                    // value plus a dash; zona A with direccion X gives direccion A-X, and the zona
                    // field itself keeps the trailing dash.
                    zona = dr["zona"].ToString().Trim().Length == 0 ? "" : dr["zona"].ToString() + "-";

                    // Each Parse throws FormatException when the column text is not a number, and
                    // a DBNull renders as an empty string, so every row needs idRemision,
                    // numeroCotizacion, consecutivo, total and canal. total is reformatted with N,
                    // two decimals and group separators in the current culture, e.g. 1234.5
                    // becomes 1,234.50 under en-US. filtro joins cliente, telefono and direccion
                    // (without the zone) with literal plus signs, upper-cased. canal becomes the
                    // CanalVenta member name, or the number itself when no member has that value.
                    listado.Add(new CatalogoPedidosCliente
                    {
                        idRemision = long.Parse(dr["idRemision"].ToString()),
                        atiende = dr["atiende"].ToString(),
                        numeroCotizacion = int.Parse(dr["numeroCotizacion"].ToString()),
                        consecutivo = int.Parse(dr["consecutivo"].ToString()),
                        fechaCreacion = dr["fechaCreacion"].ToString(),
                        fechaEntrega = dr["fechaEntrega"].ToString(),
                        cliente = dr["cliente"].ToString(),
                        telefono = dr["telefono"].ToString(),
                        total = double.Parse(dr["total"].ToString()).ToString("N"),
                        tipo = dr["tipo"].ToString(),
                        estatus = dr["estatus"].ToString(),
                        segmento = dr["segmento"].ToString(),
                        direccion = zona + dr["direccion"].ToString(),
                        esExpress = dr["esExpress"].ToString(),
                        filtro = string.Format("{0} + {1} + {2}", dr["cliente"], dr["telefono"], dr["direccion"]).ToUpper(),
                        canal = ((CanalVenta)int.Parse(dr["canal"].ToString())).ToString(),
                        zona = zona
                    });
                }
            }

            // The list is separate from reporteDTO, which the caller still holds with the raw
            // table when rows were found.
            return listado;
        }

        /// <summary>
        /// idProducto and idLinea shape the SQL text; branch and date range are bound.
        /// </summary>
        public ReporteDTO reportePorProductoRemisiones(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reportePorProductoRemisiones(reporteDTO.idProducto, reporteDTO.idLinea).ToString(), tipoConexion);
            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Same inputs as reportePorProductoRemisiones, run against the tickets query text.
        /// </summary>
        public ReporteDTO reportePorProductoTickets(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reportePorProductoTickets(reporteDTO.idProducto, reporteDTO.idLinea).ToString(), tipoConexion);
            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Like the two methods above, with contabilizarReferenciados also given to the builder.
        /// </summary>
        public ReporteDTO reportePorProductoContabilizar(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reportePorProductoContabilizar(reporteDTO.idProducto, reporteDTO.idLinea, reporteDTO.contabilizarReferenciados).ToString(), tipoConexion);
            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Like the product reports above, with verProductos also given to the builder.
        /// </summary>
        public ReporteDTO reportePorProductoTraspasos(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reportePorProductoTraspasos(reporteDTO.idProducto, reporteDTO.idLinea,reporteDTO.verProductos).ToString(), tipoConexion);
            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Calls a stored procedure through ExecuteProcedure instead of running query text. The
        /// input names start with an underscore and carry no @, and they must match the procedure's
        /// parameter names; all seven are plain inputs, so nothing is read back from them.
        /// </summary>
        public ReporteDTO reporteMovimientos(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("_Operacion",reporteDTO.operacion){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_FechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_FechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_tipo",reporteDTO.tipo){Direction= ParameterDirection.Input },
                new MySql.Data.MySqlClient.MySqlParameter("_idCatalogoMovimiento",reporteDTO.idCatalogoMovimiento){Direction= ParameterDirection.Input },
                new MySql.Data.MySqlClient.MySqlParameter("_idProducto",reporteDTO.idProducto){Direction= ParameterDirection.Input },
                new MySql.Data.MySqlClient.MySqlParameter("_idSucursal",reporteDTO.sucursal.idSucursal){Direction= ParameterDirection.Input }
            };
            // Dates use the same yyyy-MM-dd text as the query-based reports, so the procedure
            // receives whole days.
            DataTable taDatos = ExecuteProcedure(procedimientoReporteMovimientos.ToString(), tipoConexion);

            reporteDTO.reporte = taDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Same body as reporteMovimientos, the same procedure and the same seven inputs, so any
        /// difference in output comes from the values in reporteDTO, such as operacion or tipo.
        /// </summary>
        public ReporteDTO reporteMovimientosTaller(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("_Operacion",reporteDTO.operacion){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_FechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_FechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_tipo",reporteDTO.tipo){Direction= ParameterDirection.Input },
                new MySql.Data.MySqlClient.MySqlParameter("_idCatalogoMovimiento",reporteDTO.idCatalogoMovimiento){Direction= ParameterDirection.Input },
                new MySql.Data.MySqlClient.MySqlParameter("_idProducto",reporteDTO.idProducto){Direction= ParameterDirection.Input },
                new MySql.Data.MySqlClient.MySqlParameter("_idSucursal",reporteDTO.sucursal.idSucursal){Direction= ParameterDirection.Input }
            };
            DataTable taDatos = ExecuteProcedure(procedimientoReporteMovimientos.ToString(), tipoConexion);

            reporteDTO.reporte = taDatos;
            return reporteDTO;
        }

        /// <summary>
        /// The builder receives the whole DTO; branch and dates are bound.
        /// </summary>
        public ReporteDTO reporteOrdenes(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                         new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                         new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                         new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteOrdenes(reporteDTO).ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        public ReporteDTO reporteFormasPago(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteFormasPago().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Date range only, with a query text that takes no arguments.
        /// </summary>
        public ReporteDTO reporteSeguimientoEnvio(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteSeguimientoEnvio().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Takes no connection argument: pedidos come from Local and frentes from Foraneo, both
        /// with the same three bindings, since the parameters list is not replaced between the two
        /// calls.
        /// </summary>
        public ReporteDTO reportePedidosChofer(ReporteDTO reporteDTO)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
                    };

            // Starts as an empty table so that, when both queries return nothing, the DTO still
            // receives a non-null result.
            DataTable tbFinal = new DataTable();
            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reportePedidosChofer().ToString(), TipoConexion.Local);
            // Rows.Count is read directly, so this relies on ExecuteReaderParameters returning a
            // table rather than null.
            if (tbReporte.Rows.Count > 0)
            {
                // Copy detaches the result from tbReporte, which is reassigned by the next query.
                tbFinal = tbReporte.Copy();
            }

            tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteFrentesChofer().ToString(), TipoConexion.Foraneo);

            if (tbReporte.Rows.Count > 0)
            {
                // If Local had no rows, the Foraneo table becomes the result outright; otherwise
                // its rows are merged in, which appends them when no primary key is set and folds
                // together rows with equal key values when one is.
                if (tbFinal.Rows.Count == 0)
                {
                    tbFinal = tbReporte.Copy();
                }
                else
                {
                    tbFinal.Merge(tbReporte);
                }
            }

            reporteDTO.reporte = tbFinal;

            return reporteDTO;
        }

        /// <summary>
        /// One query on the connection the caller passes, bound with dates and branch.
        /// </summary>
        public ReporteDTO reporteFrentes(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
                    };

            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteFrentes().ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        /// <summary>
        /// Runs the shared procedure with four inputs; reporteCobrosUsuario sends the same four
        /// names, so reporteDTO.operacion is what separates the two calls.
        /// </summary>
        public ReporteDTO reporteGraficas(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("_Operacion",reporteDTO.operacion){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_FechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_FechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_idSucursal",reporteDTO.sucursal.idSucursal){Direction= ParameterDirection.Input }
            };
            DataTable tbDatos = ExecuteProcedure(procedimientoReportesVarios.ToString(), tipoConexion);
            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// elementoAtipico shapes the SQL text; only the dates are bound and no branch.
        /// </summary>
        public ReporteDTO reporteVentaAtipica(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };

            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteVentaAtipica(reporteDTO.elementoAtipico).ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        /// <summary>
        /// Date range only; the query text takes no arguments.
        /// </summary>
        public ReporteDTO reporteTraspasos(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };
            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteTraspasos().ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        /// <summary>
        /// verProductos shapes the SQL text; only the dates are bound.
        /// </summary>
        public ReporteDTO reporteMaterialDaniado(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };

            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteMaterialDaniado(reporteDTO.verProductos).ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        public ReporteDTO reportePedidosTablero(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",DateTime.Now.ToString("yyyy-MM-dd"))
            };

            // Both tables start empty so the DTO never receives null from this method.
            DataTable tbFinal = new DataTable();
            DataTable tbReporte = new DataTable();
            // soloUna becomes true whenever the pedidos query runs, so with the test below the
            // traspasos query runs in both cases; soloTraspasos only decides whether pedidos are
            // included too.
            bool soloUna = false;

            if (!reporteDTO.soloTraspasos)
            {
                soloUna = true;
                tbReporte = ExecuteReaderParameters(new ConsultaReporte().reportePedidosTablero().ToString(), tipoConexion);

                if (tbReporte.Rows.Count > 0)
                {
                    tbFinal = tbReporte.Copy();
                }
            }

            if (reporteDTO.soloTraspasos || soloUna)
            {
                tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteTraspasosTablero().ToString(), tipoConexion);

                if (tbReporte.Rows.Count > 0)
                {
                    // Same copy-or-merge step as in reportePedidosChofer: an empty first result is
                    // replaced, a non-empty one receives the traspasos rows.
                    if (tbFinal.Rows.Count == 0)
                    {
                        tbFinal = tbReporte.Copy();
                    }
                    else
                    {
                        tbFinal.Merge(tbReporte);
                    }
                }
            }

            reporteDTO.reporte = tbFinal;

            return reporteDTO;
        }

        /// <summary>
        /// Like reportePedidosTablero, the end of the range is today rather than the DTO's
        /// fechaFin.
        /// </summary>
        public ReporteDTO reporteAndamiosTablero(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",DateTime.Now.ToString("yyyy-MM-dd"))
                    };

            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteAndamiosTablero().ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        /// <summary>
        /// Date range only; both ends come from the DTO.
        /// </summary>
        public ReporteDTO reporteImpresionVentaDiaria(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };

            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteImpresionVentaDiaria().ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;

        }

        public ReporteDTO reporteVales(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@idElemento",reporteDTO.idElemento)
                    };

            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteVales(reporteDTO.idElemento,reporteDTO.folio).ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        /// <summary>
        /// Runs through ExecuteReader and assigns no parameters list; estatusPromocion is handed to
        /// the builder as its integer value.
        /// </summary>
        public ReporteDTO reportePromociones(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            DataTable tbReporte = ExecuteReader(new ConsultaReporte().reportePromociones((int)reporteDTO.estatusPromocion).ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        public ReporteDTO reporteIncidenciasCliente(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idCliente",reporteDTO.idCliente),
                    };

            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteIncidenciasCliente(reporteDTO.soloGeneradas).ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        public ReporteDTO reporteIncidenciasGeneral(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@estatus",reporteDTO.estatusIncidenciaCliente),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                    };
            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteIncidenciasGeneral((int)reporteDTO.estatusIncidenciaCliente).ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        /// <summary>
        /// An empty list still replaces the previous one, so bindings left from an earlier report
        /// on this instance are not sent with this query.
        /// </summary>
        public ReporteDTO reporteSaldoFavor(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();

            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteSaldoFavor().ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        /// <summary>
        /// Same empty-list reset as reporteSaldoFavor before a query text that takes no arguments.
        /// </summary>
        public ReporteDTO reporteCreditos(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();

            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteCreditos().ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        /// <summary>
        /// Dates are bound as six-digit yyMMdd text, a different shape from the yyyy-MM-dd used by
        /// the other reports here.
        /// </summary>
        public ReporteDTO reporteRetiros(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyMMdd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyMMdd")),
                    };

            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteRetiros().ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        /// <summary>
        /// Both ends of the range are today's date, so the DTO's dates are ignored and only the
        /// current day is requested.
        /// </summary>
        public ReporteDTO reportePedidosTableroPagos(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",DateTime.Now.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",DateTime.Now.ToString("yyyy-MM-dd"))
            };

            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reportePedidosTableroPagos().ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        /// <summary>
        /// Shared procedure with the same four inputs as reporteGraficas; reporteDTO.operacion
        /// decides which result comes back.
        /// </summary>
        public ReporteDTO reporteCobrosUsuario(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("_Operacion",reporteDTO.operacion){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_FechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_FechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_idSucursal",reporteDTO.sucursal.idSucursal){Direction= ParameterDirection.Input }
            };
            DataTable tbDatos = ExecuteProcedure(procedimientoReportesVarios.ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// catalogoReporte picks the catalogue and the connection is always Local; any other value
        /// leaves tbDatos as the new empty table, so reporte is never null after this call.
        /// </summary>
        public ReporteDTO reporteCatalogos(ReporteDTO reporteDTO)
        {
            List<CatalogoColonia> listado = new List<CatalogoColonia>();
            DataTable tbDatos = new DataTable();

            if (reporteDTO.catalogoReporte == CatalogoReporte.Colonias)
            {
                // For Colonias the branch comes from the logged-in user's cache, not from the DTO,
                // and the builder is called with 0.
                parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                {
                    new MySql.Data.MySqlClient.MySqlParameter("@idMunicipio", MySql.Data.MySqlClient.MySqlDbType.Decimal),
                    new MySql.Data.MySqlClient.MySqlParameter("@idSucursal", Common.Cache.UsuarioLoginCache.sucursalActual.idSucursal)
                };

                tbDatos = ExecuteReaderParameters(new ConsultaColonia().listaColonias(0).ToString(), TipoConexion.Local);
            }

            if (reporteDTO.catalogoReporte == CatalogoReporte.Clientes)
            {
                // The Clientes branch uses ExecuteReader and assigns no parameters list.
                tbDatos = ExecuteReader(new ConsultaCliente().listaClientes(false).ToString(), TipoConexion.Local);
            }

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// reporte is set only when rows come back; with zero rows the DTO keeps whatever reporte
        /// it had on entry, so a DTO reused from an earlier call still shows the earlier table.
        /// </summary>
        public ReporteDTO reporteAdquisiciones(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            List<AdquisicionEmpleado> listado = new List<AdquisicionEmpleado>();

            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteAdquisiciones().ToString(), tipoConexion);

            // Rows.Count is read without a null check, so a null table throws here.
            if (tbDatos.Rows.Count > 0)
            {
                reporteDTO.reporte = tbDatos;
            }

            return reporteDTO;
        }

        /// <summary>
        /// Same keep-on-empty rule as reporteAdquisiciones; the builder receives the whole DTO.
        /// </summary>
        public ReporteDTO reporteMontoVales(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            List<AdquisicionEmpleado> listado = new List<AdquisicionEmpleado>();

            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteMontoVales(reporteDTO).ToString(), tipoConexion);

            if (tbDatos.Rows.Count > 0)
            {
                reporteDTO.reporte = tbDatos;
            }

            return reporteDTO;
        }

        /// <summary>
        /// Also checks for a null table before keeping it; verProductos and usuariosPermisos shape
        /// the SQL text.
        /// </summary>
        public ReporteDTO reporteUsoInterno(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            List<AdquisicionEmpleado> listado = new List<AdquisicionEmpleado>();

            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteUsoInterno(reporteDTO.verProductos,reporteDTO.usuariosPermisos).ToString(), tipoConexion);

            if (tbDatos != null && tbDatos.Rows.Count > 0)
            {
                reporteDTO.reporte = tbDatos;
            }

            return reporteDTO;
        }

        /// <summary>
        /// Row mapping mirrors reporteRemisionesPorCliente without the zone prefix and adds
        /// cantidad, monto, codigoInterno and producto; returns an empty list when nothing matches.
        /// </summary>
        public IEnumerable<CatalogoPedidosCliente> reporteRemisionesPorClienteProducto(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            List<CatalogoPedidosCliente> listado = new List<CatalogoPedidosCliente>();

            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteRemisionesPorClienteProducto(reporteDTO.idCliente, reporteDTO.idSegmentoCliente, reporteDTO.idDomicilio, reporteDTO.desdeInicio).ToString(), tipoConexion);

            if (tbDatos != null && tbDatos.Rows.Count > 0)
            {
                reporteDTO.reporte = tbDatos;

                foreach (DataRow dr in tbDatos.Rows)
                {
                    // cantidad and monto are parsed and reformatted with N like total, so each of
                    // these three columns must hold numeric text. filtro here is space-separated
                    // and also includes producto and consecutivo, so a text search can match on
                    // either.
                    listado.Add(new CatalogoPedidosCliente
                    {
                        idRemision = long.Parse(dr["idRemision"].ToString()),
                        atiende = dr["atiende"].ToString(),
                        numeroCotizacion = int.Parse(dr["numeroCotizacion"].ToString()),
                        consecutivo = int.Parse(dr["consecutivo"].ToString()),
                        fechaCreacion = dr["fechaCreacion"].ToString(),
                        fechaEntrega = dr["fechaEntrega"].ToString(),
                        cliente = dr["cliente"].ToString(),
                        telefono = dr["telefono"].ToString(),
                        total = double.Parse(dr["total"].ToString()).ToString("N"),
                        tipo = dr["tipo"].ToString(),
                        estatus = dr["estatus"].ToString(),
                        segmento = dr["segmento"].ToString(),
                        direccion = dr["direccion"].ToString(),
                        cantidad = double.Parse(dr["cantidad"].ToString()).ToString("N"),
                        monto = double.Parse(dr["monto"].ToString()).ToString("N"),
                        codigoInterno = dr["codigoInterno"].ToString(),
                        producto = dr["producto"].ToString(),
                        filtro = String.Format("{0} {1} {2} {3} {4}", dr["cliente"], dr["telefono"], dr["direccion"], dr["producto"], dr["consecutivo"]).ToUpper()
                    });
                }
            }

            return listado;
        }

        /// <summary>
        /// Results go to listadoAuditoria as Auditoria objects instead of reporte; with no rows
        /// listadoAuditoria is left as it was.
        /// </summary>
        public ReporteDTO reporteAuditoria(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            List<Auditoria> listado = new List<Auditoria>();

            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteAuditoria().ToString(), tipoConexion);

            if (tbDatos.Rows.Count > 0)
            {
                foreach (DataRow dr in tbDatos.Rows)
                {
                    // fechaCreacion is parsed by Convert.ToDateTime from the column's text, so it
                    // follows the current culture's date format.
                    listado.Add(new Auditoria
                    {
                        idAuditoria = int.Parse(dr["idAuditoria"].ToString()),
                        evento = dr["evento"].ToString(),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        usuarioAutorizacion = dr["usuarioAutorizacion"].ToString(),
                        impresora = dr["impresora"].ToString(),
                        maquina = dr["maquina"].ToString()
                    });
                }
                reporteDTO.listadoAuditoria = listado;
            }

            return reporteDTO;
        }

        /// <summary>
        /// Always queries Local and assigns no parameters list; both flags only shape the SQL text.
        /// Returns an empty list rather than null when nothing is found.
        /// </summary>
        public IEnumerable<NotificacionDTO> reporteNotificaciones(bool folioRojoRemision, bool folioRojoTraspaso)
        {
            List<NotificacionDTO> listado = new List<NotificacionDTO>();

            DataTable tbDatos = ExecuteReader(new ConsultaReporte().reporteNotificaciones(folioRojoRemision, folioRojoTraspaso).ToString(), TipoConexion.Local);

            if (tbDatos != null && tbDatos.Rows.Count > 0)
            {
                foreach (DataRow dr in tbDatos.Rows)
                {
                    // esFrente is fixed to false for these rows; elemento casts the numeric column
                    // to Elemento without checking that the value is a defined member.
                    listado.Add(new NotificacionDTO()
                    {
                        consecutivo = int.Parse(dr["consecutivo"].ToString()),
                        mensaje = dr["mensaje"].ToString(),
                        idSucursalOrigen = long.Parse(dr["idSucursalOrigen"].ToString()),
                        idSucursalDestino = long.Parse(dr["idSucursalOrigen"].ToString()),
                        esFrente = false,
                        atiende = dr["atiende"].ToString(),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaEntrega = Convert.ToDateTime(dr["fechaEntrega"].ToString()),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        esExpress = dr["esExpress"].ToString(),
                        esTransferencia = dr["esTransferencia"].ToString(),
                        elemento = (Elemento)int.Parse(dr["elemento"].ToString()),
                        tipo = int.Parse(dr["tipo"].ToString())
                    });
                }
            }

            return listado;
        }

        /// <summary>
        /// Keep-on-empty rule as in reporteAdquisiciones; consecutivo shapes the SQL text.
        /// </summary>
        public ReporteDTO reporteFolioRojo(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            List<AdquisicionEmpleado> listado = new List<AdquisicionEmpleado>();

            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteFolioRojo(reporteDTO.consecutivo).ToString(), tipoConexion);

            if (tbDatos.Rows.Count > 0)
            {
                reporteDTO.reporte = tbDatos;
            }

            return reporteDTO;
        }

        /// <summary>
        /// Builds its own DTO, so it needs no input; always Local with no bindings.
        /// </summary>
        public ReporteDTO reporteCatalogoContpaq()
        {
            ReporteDTO reporteDTO = new ReporteDTO();
            reporteDTO.reporte = ExecuteReader(new ConsultaReporte().reporteCatalogoContpaq().ToString(), TipoConexion.Local);
            return reporteDTO;
        }

        /// <summary>
        /// Runs the caller's SQL text as given through ExecuteReaderSinPK, on Local unless another
        /// connection is passed, and wraps the table in a new DTO.
        /// </summary>
        public ReporteDTO consultaLibre(string consulta, TipoConexion tipoConexion = TipoConexion.Local)
        {
            ReporteDTO reporteDTO = new ReporteDTO();
            reporteDTO.reporte = ExecuteReaderSinPK(consulta, tipoConexion);
            return reporteDTO;
        }

        public ReporteDTO buscarSaldoClienteCredito(ReporteDTO reporteDTO)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@idCredito",reporteDTO.idCredito),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio)
            };

            reporteDTO.reporte = ExecuteReaderParameters(new ConsultaCredito().movimientoCreditoReporte().ToString(), TipoConexion.Local);
            return reporteDTO;
        }

        public ReporteDTO reporteMovimientosNomina(ReporteDTO reporteDTO)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@codigoConcepto",reporteDTO.codigoConcepto),
                new MySql.Data.MySqlClient.MySqlParameter("@idEmpleado",reporteDTO.idEntidad)
            };

            reporteDTO.reporte = ExecuteReaderParameters(new ConsultaReporte().reporteMovimientosNomina(reporteDTO.codigoConcepto, reporteDTO.idEntidad, reporteDTO.verPercepciones, reporteDTO.filtroFechaCreacion).ToString(), TipoConexion.Local);
            return reporteDTO;
        }

        /// <summary>
        /// The list query comes from ConsultaDiaExtra with two fixed flags; only
        /// filtroFechaCreacion comes from the DTO besides the dates.
        /// </summary>
        public ReporteDTO reporteDiasExtra(ReporteDTO reporteDTO)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
            };

            reporteDTO.reporte = ExecuteReaderParameters(new ConsultaDiaExtra().listadoDiasExtra(false, reporteDTO.filtroFechaCreacion,false).ToString(), TipoConexion.Local);
            return reporteDTO;
        }

        /// <summary>
        /// Reads the employee list through ConsultaEmpleado with fixed arguments and no bindings,
        /// always on Local.
        /// </summary>
        public ReporteDTO reporteEmpleados(ReporteDTO reporteDTO)
        {
            reporteDTO.reporte = ExecuteReader(new ConsultaEmpleado().listaEmpleados(0, 2).ToString(), TipoConexion.Local);
            return reporteDTO;
        }

        /// <summary>
        /// Same inputs as the other per-product reports, with the query text from
        /// reportePorProductoAmbas.
        /// </summary>
        public ReporteDTO reportePorProductoAmbas(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reportePorProductoAmbas(reporteDTO.idProducto, reporteDTO.idLinea).ToString(), tipoConexion);
            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// No bindings; ExecuteReader runs the fixed query text on the caller's connection.
        /// </summary>
        public ReporteDTO reporteProductosActualizarPrecios(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            DataTable tbDatos = ExecuteReader(new ConsultaReporte().reporteProductosActualizarPrecios().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// No bindings; same shape as reporteProductosActualizarPrecios.
        /// </summary>
        public ReporteDTO reporteColoniaActualizarPrecios(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            DataTable tbDatos = ExecuteReader(new ConsultaReporte().reporteColoniaActualizarPrecios().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// No bindings; same shape as the two methods above.
        /// </summary>
        public ReporteDTO reporteReferenciadosMal(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            DataTable tbDatos = ExecuteReader(new ConsultaReporte().reporteReferenciadosMal().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Built with Add calls instead of an initializer; the result is the same two date bindings
        /// used elsewhere.
        /// </summary>
        public ReporteDTO reporteDespagos(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio", reporteDTO.fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@fechaFin", reporteDTO.fechaFin.ToString("yyyy-MM-dd")));

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteDespagos().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Uses ConsultaProducto's inventarioNegativo query with only the branch bound.
        /// </summary>
        public ReporteDTO inventarioNegativo(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                         new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
                    };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaProducto().inventarioNegativo().ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        /// <summary>
        /// Returns null, not an empty list, when the query yields no rows; when rows exist the list
        /// can still be empty if every row is skipped below.
        /// </summary>
        public List<CatalogoPedidosQuemados> reportePedidosQuemados(DateTime fechaBase, TipoConexion tipoConexion)
        {
            List<CatalogoPedidosQuemados> listado = null;

            // The empty list clears bindings left by earlier calls; the query text takes none.
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reportePedidosQuemados().ToString(), tipoConexion);

            if (tbDatos != null && tbDatos.Rows.Count > 0)
            {
                listado = new List<CatalogoPedidosQuemados>();

                foreach (DataRow dr in tbDatos.Rows)
                {
                    // Convert.ToBoolean on a string accepts only True or False text in any case,
                    // so envioExpress must come back in that form; a 0 or 1 would throw
                    // FormatException.
                    var expreso = Convert.ToBoolean(dr["envioExpress"].ToString());
                    var dto = tiempoTranscurrido(Convert.ToDateTime(dr["fechaCreacion"].ToString()), Convert.ToDateTime(dr["fechaEntrega"].ToString()), expreso);

                    // The elapsed text stays empty when the delivery day's 08:00 start is still
                    // ahead, or when the creation day is after the delivery day; those rows are
                    // left out of the list.
                    if (dto.tiempoTranscurrido != null && dto.tiempoTranscurrido.Trim().Length == 0)
                    {
                        continue;
                    }

                    // consecutivo is zero-padded to five digits and gets a trip suffix unless
                    // numeroViaje is 1, e.g. 42 with trip 3 becomes 00042-3 and 42 with trip 1
                    // stays 00042; express rows show EXPRESS instead of their tipo.
                    listado.Add(new CatalogoPedidosQuemados
                    {
                        idRemision = long.Parse(dr["idRemision"].ToString()),
                        consecutivo = int.Parse(dr["consecutivo"].ToString()).ToString("00000") + (dr["numeroViaje"].ToString().Equals("1") ? "" : "-" + dr["numeroViaje"].ToString()),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        fechaEntrega = Convert.ToDateTime(dr["fechaEntrega"].ToString()),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        atiende = dr["atiende"].ToString(),
                        tipo = Convert.ToBoolean(dr["envioExpress"].ToString()) ? "EXPRESS" : dr["tipo"].ToString(),
                        comentarios = dr["comentarios"].ToString(),
                        estatus = (FlujoPedido)int.Parse(dr["estatus"].ToString()),
                        tiempoTranscurrido = dto.tiempoTranscurrido,
                        colorFondo = dto.colorFondo,
                        envioExpress = expreso
                    });
                }
            }

            return listado;
        }

        /// <summary>
        /// Measures how long a pedido has been waiting and picks a colour from that span; the text
        /// result doubles as a signal, since an empty string tells reportePedidosQuemados to skip
        /// the row.
        /// </summary>
        private PedidoQuemadoDTO tiempoTranscurrido(DateTime fechaCreacion, DateTime fechaEntrega, Boolean envioExpress)
        {
            // Starts with empty text and Color.Empty; the text stays empty unless one of the two
            // date cases below measures a span.
            PedidoQuemadoDTO dto = new PedidoQuemadoDTO { tiempoTranscurrido = "", colorFondo = Color.Empty };

            StringBuilder sb = new StringBuilder();
            // fecEntrega holds the creation day and fecActual the delivery day, each as a yyyyMMdd
            // integer, so comparing them orders by calendar day and ignores the time of day.
            int fecEntrega = int.Parse(fechaCreacion.ToString("yyyyMMdd"));
            int fecActual = int.Parse(fechaEntrega.ToString("yyyyMMdd"));

            double horas = 0d;

            // Creation and delivery on the same day: the span is what
            // Utils.CalculateTimeDifference returns from the creation moment to now, and text is
            // always produced in this case.
            if (fecEntrega == fecActual)
            {
                TimeSpan ts = Utils.CalculateTimeDifference(fechaCreacion, DateTime.Now);
                sb.Append(string.Format("{0} Dias {1} horas {2} Minutos", ts.Days, ts.Hours, ts.Minutes));
                horas = ts.TotalHours;
            }
            else if (fecEntrega < fecActual)
            {
                // Delivery on a later day: the span starts at 08:00 of the delivery day and counts
                // only once that moment has passed. Example: now 10:30 on the delivery day gives 0
                // Dias 2 horas 30 Minutos and horas 2.5.
                TimeSpan ts = Utils.CalculateTimeDifference(Convert.ToDateTime(fechaEntrega.ToString("yyyy-MM-dd") + " 08:00:00"), DateTime.Now);
                if (ts.TotalHours > 0)
                {
                    sb.Append(string.Format("{0} Dias {1} horas {2} Minutos", ts.Days, ts.Hours, ts.Minutes));
                    horas = ts.TotalHours;
                }
            }

            // Express thresholds are 2, 3 and 4 hours, so horas 2.5 gives Yellow. When no span was
            // measured horas stays 0 and the colour is LimeGreen, although the caller drops such
            // rows anyway.
            if (envioExpress)
            {
                if (horas < 2)
                {
                    dto.colorFondo = Color.LimeGreen;
                }
                else if (horas >= 2 && horas < 3)
                {
                    dto.colorFondo = Color.Yellow;
                }
                else if (horas >= 3 && horas < 4)
                {
                    dto.colorFondo = Color.Orange;
                }
                else if (horas >= 4)
                {
                    dto.colorFondo = Color.IndianRed;
                }
            }
            else
            {
                // Regular thresholds are 5, 8 and 12 hours, so the same 2.5 hours is LimeGreen
                // here and 9 hours is Orange. The ranges cover every value of horas, so colorFondo
                // never stays Color.Empty.
                if (horas < 5)
                {
                    dto.colorFondo = Color.LimeGreen;
                }
                else if (horas >= 5 && horas < 8)
                {
                    dto.colorFondo = Color.Yellow;
                }
                else if (horas >= 8 && horas < 12)
                {
                    dto.colorFondo = Color.Orange;
                }
                else if (horas >= 12)
                {
                    dto.colorFondo = Color.IndianRed;
                }
            }

            dto.tiempoTranscurrido = sb.ToString();

            return dto;
        }

        /// <summary>
        /// The builder receives the whole DTO; dates and branch are bound.
        /// </summary>
        public ReporteDTO reporteProductoFrente(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
                    {
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                        new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
                    };

            DataTable tbReporte = ExecuteReaderParameters(new ConsultaReporte().reporteProductoFrente(reporteDTO).ToString(), tipoConexion);

            reporteDTO.reporte = tbReporte;

            return reporteDTO;
        }

        /// <summary>
        /// Looks back three days from now for the given creator, binding that start day as
        /// yyyy-MM-dd text, always on Local; rows map exactly as in reporteNotificaciones, and an
        /// empty list comes back when nothing is found.
        /// </summary>
        public IEnumerable<NotificacionDTO> reporteNotificacionesFoliosRojos(string usuarioCreacion)
        {
            List<NotificacionDTO> listado = new List<NotificacionDTO>();

            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@usuarioCreacion", usuarioCreacion));
            parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@fechaCreacion", DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd")));

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteNotificacionesFoliosRojos().ToString(), TipoConexion.Local);

            if (tbDatos != null && tbDatos.Rows.Count > 0)
            {
                foreach (DataRow dr in tbDatos.Rows)
                {
                    listado.Add(new NotificacionDTO()
                    {
                        consecutivo = int.Parse(dr["consecutivo"].ToString()),
                        mensaje = dr["mensaje"].ToString(),
                        idSucursalOrigen = long.Parse(dr["idSucursalOrigen"].ToString()),
                        idSucursalDestino = long.Parse(dr["idSucursalOrigen"].ToString()),
                        esFrente = false,
                        atiende = dr["atiende"].ToString(),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaEntrega = Convert.ToDateTime(dr["fechaEntrega"].ToString()),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        esExpress = dr["esExpress"].ToString(),
                        esTransferencia = dr["esTransferencia"].ToString(),
                        elemento = (Elemento)int.Parse(dr["elemento"].ToString()),
                        tipo = int.Parse(dr["tipo"].ToString())
                    });
                }
            }

            return listado;
        }

        public ReporteDTO reporteDesempenio(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaCreacion",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
            };
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteDesempenio(reporteDTO.usuariosPermisos).ToString(), tipoConexion);
            reporteDTO.reporte = tbDatos;
            return reporteDTO;
        }

        public ReporteDTO graficaLogistica(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@idSucursalDestino",reporteDTO.sucursal.idSucursal)
            };

            // The Frentes view always reads from Foraneo, overriding the connection the caller
            // passed.
            if (reporteDTO.informacionGrafica == InformacionGrafica.Frentes)
            {
                tipoConexion = TipoConexion.Foraneo;
            }

            // Only the first entry of usuariosPermisos reaches the builder; an empty sequence
            // gives its default value, and a null one makes FirstOrDefault throw.
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().graficaLogistica(reporteDTO.usuariosPermisos.FirstOrDefault(), reporteDTO.informacionGrafica).ToString(), tipoConexion);
            reporteDTO.reporte = tbDatos;
            return reporteDTO;
        }

        /// <summary>
        /// Dates are bound without a branch, and again only the first user in usuariosPermisos is
        /// passed to the builder.
        /// </summary>
        public ReporteDTO graficaCanales(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
            };

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().graficaCanales(reporteDTO.usuariosPermisos.FirstOrDefault()).ToString(), tipoConexion);

            reporteDTO.reporte = tbDatos;

            return reporteDTO;
        }

        public List<string> obtenerUsuariosDesempenio(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            List<string> usuarios = null;
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaCreacion",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
            };

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().obtenerUsuariosDesempenio().ToString(), tipoConexion);

            if (tbDatos != null && tbDatos.Rows.Count > 0)
            {
                usuarios = new List<string>() { "TODOS", "POR_USUARIO" };
                foreach (DataRow dr in tbDatos.Rows)
                {
                    usuarios.Add(dr["usuarioCreacion"].ToString());
                }
            }

            return usuarios;
        }
        
        public List<string> obtenerUsuariosLogistica(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            List<string> usuarios = null;
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
            };

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().obtenerUsuariosLogistica().ToString(), tipoConexion);

            if (tbDatos != null && tbDatos.Rows.Count > 0)
            {
                usuarios = new List<string>() { "TODOS" };
                foreach (DataRow dr in tbDatos.Rows)
                {
                    usuarios.Add(dr["usuario"].ToString());
                }
            }

            return usuarios;
        }

        /// <summary>
        /// Builds up to two tables keyed LOCALES and FRENTES; a key is present only when its query
        /// returned rows, so the dictionary can come back empty.
        /// </summary>
        public Dictionary<string, DataTable> graficaPedidosLocalesFrentes(ReporteDTO reporteDTO)
        {
            Dictionary<string, DataTable> dicReporte = new Dictionary<string, DataTable>();

            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
            };

            //Tomamos primero las local
            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().graficaPedidosLocalesFrentes(false, reporteDTO.usuariosPermisos, reporteDTO.frentesRecibidos, reporteDTO.graficaLocal).ToString(), reporteDTO.graficaLocal ? TipoConexion.Local : TipoConexion.Foraneo);

            // The first query runs with the builder flag false, on Local or Foraneo according to
            // graficaLocal; its rows are filed under LOCALES whichever connection supplied them.
            if (tbDatos != null && tbDatos.Rows.Count > 0)
            {
                dicReporte.Add("LOCALES", tbDatos);
            }

            //Si no hay ningun filtro lo volvemos a realizar para frentes, realizando la concidencia de los usuarios
            if (reporteDTO.usuariosPermisos.Count() == 0)
            {
                // The second query, builder flag true, always uses Foraneo; since it runs only
                // when usuariosPermisos is empty, a user filter yields at most the LOCALES entry.
                // A null usuariosPermisos makes Count throw above.
                tbDatos = ExecuteReaderParameters(new ConsultaReporte().graficaPedidosLocalesFrentes(true, reporteDTO.usuariosPermisos, reporteDTO.frentesRecibidos, reporteDTO.graficaLocal).ToString(), TipoConexion.Foraneo);

                if (tbDatos != null && tbDatos.Rows.Count > 0)
                {
                    dicReporte.Add("FRENTES", tbDatos);
                }
            }

            return dicReporte;
        }

        /// <summary>
        /// Returns the table directly rather than through the DTO, and changes esEntregados,
        /// esTraspaso and esFrentes on the DTO it receives, which stay changed for the caller.
        /// </summary>
        public DataTable informacionPendientesEntregados(ReporteDTO reporteDTO)
        {
            DataTable tbDatos = null;

            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal),
                new MySql.Data.MySqlClient.MySqlParameter("@idSucursalOrigen",reporteDTO.idSucursalOrigen),
            };

            // Cancelled listings force esEntregados off before any query text is built from the
            // DTO.
            if (reporteDTO.esCancelados)
            {
                reporteDTO.esEntregados = false;
            }

            // esTodos runs three queries in a fixed order because each builder call reads the
            // flags as set at that moment: Local with both flags off, Foraneo with esFrentes on,
            // then Local with esTraspaso and esFrentes both on.
            if (reporteDTO.esTodos)
            {
                DataTable tbNuevo = null;
                reporteDTO.esTraspaso = false;
                reporteDTO.esFrentes = false;
                tbDatos = ExecuteReaderParameters(new ConsultaReporte().informacionPendientesEntregadosTodos(reporteDTO).ToString(), TipoConexion.Local);
                // Each result is rebuilt with impresoProceso as decimal so all three tables agree
                // on that column's type before they are merged.
                tbNuevo = copiarImpresoDecimal(tbDatos);
                // Primary keys are removed so Merge appends every row instead of combining rows
                // that share a key value across the three sources.
                tbNuevo.PrimaryKey = null;

                reporteDTO.esFrentes = true;
                tbDatos = ExecuteReaderParameters(new ConsultaReporte().informacionPendientesEntregadosTodos(reporteDTO).ToString(), TipoConexion.Foraneo);
                tbDatos.PrimaryKey = null;
                tbNuevo.PrimaryKey = null;
                tbDatos = copiarImpresoDecimal(tbDatos);
                tbNuevo.Merge(tbDatos);

                reporteDTO.esTraspaso = true;
                tbDatos = ExecuteReaderParameters(new ConsultaReporte().informacionPendientesEntregadosTodos(reporteDTO).ToString(), TipoConexion.Local);
                tbDatos.PrimaryKey = null;
                tbNuevo.PrimaryKey = null;
                tbDatos = copiarImpresoDecimal(tbDatos);
                tbNuevo.Merge(tbDatos);
                // The accumulated table is copied into tbDatos, so the returned object is separate
                // from the working one.
                tbDatos = tbNuevo.Copy();
            }
            else
            {
                // Otherwise one query runs; esFrentes picks Foraneo, and every other combination
                // uses Local.
                tbDatos = ExecuteReaderParameters(new ConsultaReporte().informacionPendientesEntregados(reporteDTO).ToString(), reporteDTO.esFrentes ? TipoConexion.Foraneo : TipoConexion.Local);
            }

            return tbDatos;
        }

        /// <summary>
        /// Clone copies only the schema and no rows, which is why the column type can still be
        /// changed; each row's values are then added through ItemArray and converted to decimal for
        /// that column. origen must contain an impresoProceso column, or the indexer returns null
        /// and the type assignment throws.
        /// </summary>
        private DataTable copiarImpresoDecimal(DataTable origen)
        {
            DataTable destino = origen.Clone();
            destino.Columns["impresoProceso"].DataType = typeof(decimal);
            foreach (DataRow dr in origen.Rows)
            {
                destino.Rows.Add(dr.ItemArray);
            }
            return destino;
        }

        /// <summary>
        /// May turn esEntregados off on the caller's DTO, as informacionPendientesEntregados does;
        /// the query itself receives only the two bound dates and always runs on Local.
        /// </summary>
        public DataTable reporteHistorialInventario(ReporteDTO reporteDTO)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
            };

            if (reporteDTO.esCancelados)
            {
                reporteDTO.esEntregados= false;
            }

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteHistorialInventario().ToString(), TipoConexion.Local);

            return tbDatos;
        }

        //Insertar Reporte de Delegaciones
        public ReporteDTO reporteBerel(ReporteDTO reporteDTO)
        {
            // Clears the existing parameters list instead of creating a new one, so that list must
            // already exist from an earlier call; only @idSucursal is then bound.
            parameters.Clear();

            parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@idSucursal", reporteDTO.sucursal.idSucursal));

            string sql = "";

            // Rows in reporteDTO.reporte are turned into insert text by the builder and executed
            // on Foraneo; nothing is sent when the table is missing or empty. The method returns
            // null in every case, so the count from ExecuteNonQuery is not passed on.
            if (reporteDTO != null && reporteDTO.reporte != null && reporteDTO.reporte.Rows.Count > 0)
            {
                int total = ExecuteNonQuery(new ConsultaReporte().insertarReporteBerel(reporteDTO.reporte).ToString(), TipoConexion.Foraneo, sql); 
            }

            return null;
        }

        public ReporteDTO reporteBerelVentas(ReporteDTO reporteDTO)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@idSucursal", reporteDTO.sucursal.idSucursal),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicial", reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFinal", reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
            };

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteBerelVentas(reporteDTO.sucursal.idSucursal).ToString(), TipoConexion.Foraneo);
            reporteDTO.reporte = tbDatos;
            return reporteDTO;
        }

        /// <summary>
        /// Reads from Local and, when rows exist, writes them to Foraneo through generated insert
        /// text; the DTO returned carries the Local rows whatever the insert reports.
        /// </summary>
        public ReporteDTO reporteBerelVentasEnviar(ReporteDTO reporteDTO)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@idSucursal", reporteDTO.sucursal.idSucursal),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicial", reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFinal", reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
            };

            reporteDTO.reporte = ExecuteReaderParameters(new ConsultaReporte().reporteBerelVentasEnviar().ToString(), TipoConexion.Local);

            if (reporteDTO.reporte != null && reporteDTO.reporte.Rows.Count>0)
            {
                int total = ExecuteNonQuery(new ConsultaReporte().reporteBerelVentasEnviarInsertar(reporteDTO.reporte).ToString(), TipoConexion.Foraneo, "");
            }           

            return reporteDTO;
        }

        /// <summary>
        /// Reads from Foraneo with only the two dates bound and no branch.
        /// </summary>
        public ReporteDTO reporteBerelVentasEnviarExcel(ReporteDTO reporteDTO)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {                
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicial", reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFinal", reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
            };

            reporteDTO.reporte = ExecuteReaderParameters(new ConsultaReporte().reporteBerelVentasEnviarExcel().ToString(), TipoConexion.Foraneo);            

            return reporteDTO;
        }

        public int registroReporteBerel(string fecha, bool insertar)
        {
            int numRegistro = -1;
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fecha", fecha)
            };

            if (insertar)
            {
                numRegistro = ExecuteNonQuery(new ConsultaReporte().registroReporteBerel(insertar).ToString(), TipoConexion.Foraneo, "");
            }
            else
            {
                DataTable dt = ExecuteReaderParameters(new ConsultaReporte().registroReporteBerel(insertar).ToString(), TipoConexion.Foraneo);
                if (dt != null && dt.Rows.Count>0)
                {
                    numRegistro = 0;
                }
            }

            return numRegistro;
        }

        /// <summary>
        /// Runs the shared procedure twice, first on Local with the caller's operacion and then on
        /// Foraneo with operacion replaced by 8; reporte is set only when both calls return a
        /// table, so a null from either leaves the DTO's previous value.
        /// </summary>
        public ReporteDTO reporteEntregasChofer(ReporteDTO reporteDTO)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("_Operacion",reporteDTO.operacion){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_FechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")){Direction= ParameterDirection.Input},
                new MySql.Data.MySqlClient.MySqlParameter("_FechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")){Direction= ParameterDirection.Input},                
                new MySql.Data.MySqlClient.MySqlParameter("_idSucursal",reporteDTO.sucursal.idSucursal){Direction= ParameterDirection.Input }
            };
            DataTable tbLocal = ExecuteProcedure(procedimientoReportesVarios.ToString(), TipoConexion.Local);

            if (tbLocal != null)
            {
                // The old _Operacion input is removed before the new one is added, so the list
                // never holds two inputs with that name; reporteDTO.operacion stays 8 for the
                // caller afterwards.
                parameters.RemoveAll(x => x.ParameterName == "_Operacion");
                reporteDTO.operacion = 8;
                parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("_Operacion", reporteDTO.operacion) { Direction = ParameterDirection.Input });
                DataTable tbForaneo = ExecuteProcedure(procedimientoReportesVarios.ToString(), TipoConexion.Foraneo);
                if (tbForaneo != null)
                {
                    // Keys are cleared on both sides so Merge appends the Foraneo rows instead of
                    // folding rows with equal key values together.
                    tbLocal.PrimaryKey = null;
                    DataTable dtNuevo = tbLocal.Copy();
                    dtNuevo.PrimaryKey = null;
                    tbForaneo.PrimaryKey = null;
                    dtNuevo.Merge(tbForaneo);
                    reporteDTO.reporte = dtNuevo;
                }
            }

            return reporteDTO;
        }

        //Recibirá el idChofer, idVehiculo o idPersonal 
        public ReporteDTO reporteElementos(ReporteDTO reporteDTO)
        {
            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@idChofer",reporteDTO.idElemento),
                new MySql.Data.MySqlClient.MySqlParameter("@fecha",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@idSucursal",reporteDTO.sucursal.idSucursal)
            };

            // idElemento is bound as @idChofer for both queries; the Local and Foraneo variants
            // differ only in the builder flag and the connection.
            DataTable tbLocal = ExecuteReaderParameters(new ConsultaReporte().reporteElementos(false).ToString(), TipoConexion.Local);
            DataTable tbForaneo = ExecuteReaderParameters(new ConsultaReporte().reporteElementos(true).ToString(), TipoConexion.Foraneo);
            // Foraneo rows are added only on top of a Local table; if the Local query returns
            // null, nothing is stored even when Foraneo returned rows.
            if (tbLocal != null)
            {
                DataTable dtNuevo = tbLocal.Copy();
                if (tbForaneo != null)
                {
                    dtNuevo.Merge(tbForaneo);
                }

                reporteDTO.reporte = dtNuevo;
            }

            return reporteDTO;
        }

        public ReporteDTO reporteMetas(ReporteDTO reporteDTO)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@idArea",reporteDTO.idElemento)
            };

            //Usuarios que tiene metas configuradas
            DataTable tbUsuarios = ExecuteReaderParameters(new ConsultaReporte().reporteUsuariosMetas(reporteDTO.esExpress).ToString(), TipoConexion.Local);

            if (tbUsuarios != null && tbUsuarios.Rows.Count > 0)
            {
                //Datos de las metas
                DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteMetas(reporteDTO.esExpress).ToString(), TipoConexion.Local);

                if (tbDatos != null && tbDatos.Rows.Count > 0)
                {
                    // For each user the first matching row supplies total, meta and cuantos; users
                    // without a match keep the values the first query returned, and tbUsuarios
                    // must contain those three columns for the assignments to work.
                    DataView dv = new DataView();
                    DataTable dtNuevo = new DataTable();
                    foreach (DataRow dr in tbUsuarios.Rows)
                    {
                        // Setting RowFilter on the shared DefaultView replaces the previous user's
                        // filter, and ToTable snapshots the current matches into a new table.
                        dv = tbDatos.DefaultView;
                        dv.RowFilter = string.Format("usuarioCreacion='{0}'", dr["usuarioCreacion"].ToString());
                        dtNuevo = dv.ToTable();

                        if (dtNuevo != null && dtNuevo.Rows.Count > 0)
                        {
                            DataRow dtRow = dtNuevo.Rows[0];
                            dr["total"] = dtRow["total"];
                            dr["meta"] = dtRow["meta"];
                            dr["cuantos"] = dtRow["cuantos"];
                        }
                    }
                }

                // The user table is stored even when the goal query returned nothing.
                reporteDTO.reporte = tbUsuarios;
            }

            return reporteDTO;
        }

        /// <summary>
        /// Returns null when no areas are found. For TipoRelacion.Reporte a placeholder with id -1
        /// and the text Seleccione... is put first; other relation types get only the real areas.
        /// usuario and tipoRelacion are both bound and given to the builder.
        /// </summary>
        public List<CatalogoGenerico> reporteAreasMetas(string usuario, TipoRelacion tipoRelacion)
        {
            List<CatalogoGenerico> listado = null;

            // Parametros
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@usuario",usuario),
                new MySql.Data.MySqlClient.MySqlParameter("@tipoRelacion", (int)tipoRelacion)
            };

            DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteAreasMetas(usuario, tipoRelacion).ToString(), TipoConexion.Local);

            if (tbDatos != null && tbDatos.Rows.Count > 0)
            {
                listado = new List<CatalogoGenerico>();
                if (tipoRelacion == TipoRelacion.Reporte)
                {
                    listado.Add(new CatalogoGenerico { idCatalogoGenerico = -1, descripcion = "Seleccione..." });
                }
                foreach (DataRow dr in tbDatos.Rows)
                {
                    listado.Add(new CatalogoGenerico
                    {
                        idCatalogoGenerico = long.Parse(dr["idArea"].ToString()),
                        descripcion = dr["descripcion"].ToString()
                    });
                }
            }

            return listado;
        }

        public ReporteDTO reporteGraficaEncuesta(ReporteDTO reporteDTO)
        {
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>()
            {
                new MySql.Data.MySqlClient.MySqlParameter("@fechaInicio",reporteDTO.fechaInicio.ToString("yyyy-MM-dd")),
                new MySql.Data.MySqlClient.MySqlParameter("@fechaFin",reporteDTO.fechaFin.ToString("yyyy-MM-dd"))
            };

            // Both queries use Foraneo and a branch number formed by dropping the first two
            // characters of idSucursal's text, e.g. 10005 becomes 005 and parses to 5; an id of
            // two digits or fewer makes Substring or int.Parse throw.
            DataTable tbUsuarios = ExecuteReaderParameters(new ConsultaReporte().reporteGraficaEncuesta(int.Parse(reporteDTO.sucursal.idSucursal.ToString().Substring(2)),true).ToString(), TipoConexion.Foraneo);

            if (tbUsuarios != null && tbUsuarios.Rows.Count > 0)
            {
                //Datos de la grafica
                DataTable tbDatos = ExecuteReaderParameters(new ConsultaReporte().reporteGraficaEncuesta(int.Parse(reporteDTO.sucursal.idSucursal.ToString().Substring(2)), false).ToString(), TipoConexion.Foraneo);

                if (tbDatos != null && tbDatos.Rows.Count > 0)
                {
                    DataView dv = new DataView();
                    DataTable dtNuevo = new DataTable();
                    // Each user row takes respondidas from the first matching row of the chart
                    // data; unmatched users keep their original value, and the user table is
                    // stored even when the chart query returned nothing.
                    foreach (DataRow dr in tbUsuarios.Rows)
                    {
                        dv = tbDatos.DefaultView;
                        dv.RowFilter = string.Format("usuario='{0}'", dr["usuario"].ToString());
                        dtNuevo = dv.ToTable();

                        if (dtNuevo != null && dtNuevo.Rows.Count > 0)
                        {
                            DataRow dtRow = dtNuevo.Rows[0];
                            dr["respondidas"] = dtRow["respondidas"];
                        }
                    }
                }

                reporteDTO.reporte = tbUsuarios;
            }

            return reporteDTO;
        }
    }
}
