/*
 * Reads and writes payment records for supplier invoices, together with their product lines, in
 * MySQL through the base repository's query helpers. Each method first rebuilds the inherited
 * parameters list and then runs SQL from a field built in the constructor or from
 * ConsultaPagoLiquidacion. The execute calls take only the SQL text, so the list has to be filled
 * before each call. entityAdd and entityUpdate write the header row and call agregarProductos only
 * when that write affects a row. buscarPagoLiquidacionPorId loads one header with its lines, and
 * listadoFaturas returns report rows, each marked in at most one aging column by its day count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System.Data;
using Common.Querys;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Query execution and the shared parameters list come from RepositorioMaestro. Each method
    /// here replaces that list before using it.
    /// </summary>
    public class RepositorioPagoLiquidacion : RepositorioMaestro, IRepositorioPagoLiquidacion
    {
        /// <summary>
        /// These SQL texts are held as StringBuilders. The first four are built once per instance,
        /// and insertProductoPagoLiquidacion is rebuilt on every agregarProductos call.
        /// </summary>
        StringBuilder insert, select, update,selectObtenerId, accionAgregarQuitarArea, insertProductoPagoLiquidacion;

        public RepositorioPagoLiquidacion()
        {
            insert = new StringBuilder(
           string.Format(
               "insert into {0} (idPagoLiquidacion,idProveedor,factura,importe,condicionesPago,fechaFactura,fechaRevision,fechaVencimiento,observaciones,estatus,origen,fechaPago,idSucursal,estatusFactura,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion) values (@idPagoLiquidacion,@idProveedor,@factura,@importe,@condicionesPago,@fechaFactura,@fechaRevision,@fechaVencimiento,@observaciones,@estatus,@origen,@fechaPago,@idSucursal,@estatusFactura,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion)",
               Tablas.PAGO_LIQUIDACION));

            select = new StringBuilder(
               string.Format(
                   "select idArea, descripcion, estatus from {0}",
                   Tablas.PAGO_LIQUIDACION));

            update = new StringBuilder(
               string.Format(
                   "update {0} set descripcion=@descripcion,idEmpleado=@idEmpleado,aplicaRequisicion=@aplicaRequisicion,estatus=@estatus where idArea=@idArea",
                   Tablas.PAGO_LIQUIDACION));

            // The key is @CODIGO_MODELO followed by the first 16 characters of the timestamp: 14
            // digits for year through second, plus the first two digits of the microseconds, which
            // gives hundredths of a second. A one- or two-digit prefix gives at most 18 digits,
            // which still fits the long.Parse in entityAdd.
            selectObtenerId = new StringBuilder(
              "select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idPagoLiquidacion");
        }

        /// <summary>
        /// Returns null when no header row comes back. When the header exists but has no product
        /// rows, productosPagoLiquidacion is never assigned here.
        /// </summary>
        public PagoLiquidacion buscarPagoLiquidacionPorId(long idPagoLiquidacion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPagoLiquidacion", idPagoLiquidacion));
            // Only the first row is used if the query returns more than one.
            DataTable tabla = ExecuteReaderParameters(new ConsultaPagoLiquidacion().buscarPagoLiquidacionPorId().ToString(), tipoConexion);
            PagoLiquidacion pagoLiquidacion = null;
            List<ProductoPagoLiquidacion> productosPagoLiquidacion = null;
            if (tabla != null && tabla.Rows.Count > 0)
            {
                DataRow row = tabla.Rows[0];
                // An empty fechaPago cell becomes 01-01-1900. Day and month are both 01, so the
                // parse gives the same date under day-first or month-first cultures.
                pagoLiquidacion = new PagoLiquidacion()
                {
                    idPagoLiquidacion = long.Parse(row["idPagoLiquidacion"].ToString()),
                    descripcionProveedor = row["descripcionProveedor"].ToString(),
                    factura = row["factura"].ToString(),
                    importe = double.Parse(row["importe"].ToString()),
                    condicionesPago = int.Parse(row["condicionesPago"].ToString()),
                    fechaFactura = Convert.ToDateTime(row["fechaFactura"].ToString()),
                    fechaRevision = Convert.ToDateTime(row["fechaRevision"].ToString()),
                    fechaVencimiento = Convert.ToDateTime(row["fechaVencimiento"].ToString()),
                    fechaPago = row["fechaPago"].ToString().Trim().Length == 0 ? Convert.ToDateTime("01-01-1900"): Convert.ToDateTime( row["fechaPago"].ToString()),
                    observaciones = row["observaciones"].ToString(),
                    estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString()),
                    estatusFactura = (EstatusPagoLiquidacion)int.Parse(row["estatusFactura"].ToString()),
                    sucursal = new Sucursal() { idSucursal = long.Parse(row["idSucursal"].ToString()) },
                    usuarioCreacion = row["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString()),
                    usuarioModificacion = row["usuarioModificacion"].ToString(),
                    fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString()),
                    proveedor = new Proveedor() { idProveedor = long.Parse(row["idProveedor"].ToString()) }
                };

                // The parameters list is not reset, so the @idPagoLiquidacion added above is still
                // there for the product query.
                tabla = ExecuteReaderParameters(new ConsultaPagoLiquidacion().buscarProductosPagoLiquidacion().ToString(), tipoConexion);
                if (tabla != null && tabla.Rows.Count > 0)
                {
                    productosPagoLiquidacion = new List<ProductoPagoLiquidacion>();
                    foreach (DataRow item in tabla.Rows)
                    {
                        productosPagoLiquidacion.Add(new ProductoPagoLiquidacion()
                        {
                            idProductoPagoLiquidacion = int.Parse(item["idProductoPagoLiquidacion"].ToString()),
                            idPagoLiquidacion = long.Parse(item["idPagoLiquidacion"].ToString()),
                            idProducto = long.Parse(item["idProducto"].ToString()),
                            cantidad = double.Parse(item["cantidad"].ToString()),
                            precio = double.Parse(item["precio"].ToString()),
                            importe = double.Parse(item["importe"].ToString()),
                            codigoInterno = item["codigoInterno"].ToString(),
                            descripcion = item["descripcion"].ToString(),
                            productoReferencia = long.Parse(item["productoReferencia"].ToString()),
                            cantidadVenta = double.Parse(item["cantidadVenta"].ToString())
                        });
                    }

                    pagoLiquidacion.productosPagoLiquidacion = productosPagoLiquidacion;
                }
            }
            
            return pagoLiquidacion;
        }

        /// <summary>
        /// This replaces every product line of the payment in a single batch: a delete by
        /// idPagoLiquidacion, then one multi-row insert. A null or empty list skips both steps, so
        /// any existing lines are kept.
        /// </summary>
        private void agregarProductos(PagoLiquidacion pagoLiquidacion)
        {
            if (pagoLiquidacion.productosPagoLiquidacion != null && pagoLiquidacion.productosPagoLiquidacion.Count() > 0)
            {
                // The id is written into the SQL text rather than passed as a parameter.
                insertProductoPagoLiquidacion = new StringBuilder(string.Format("delete from {0} where idPagoLiquidacion={1}; ", Tablas.PRODUCTO_PAGO_LIQUIDACION, pagoLiquidacion.idPagoLiquidacion));
                insertProductoPagoLiquidacion.Append(
                  string.Format(
                  "insert into {0} (idPagoLiquidacion,idProducto,cantidad,precio,precioDescuento,descuento,actualizado,maquinaActualizado) values ",
                  Tablas.PRODUCTO_PAGO_LIQUIDACION));
                List<string> values = new List<string>();
                // The parameter is appended to whatever list the caller built for the header
                // write. It is shared by every value tuple.
                parameters.Add(new MySqlParameter("@maquinaActualizado", Environment.MachineName));
                foreach (var item in pagoLiquidacion.productosPagoLiquidacion)
                {
                    // InvariantCulture keeps the decimal point as '.', so a cantidad of 1.5 is
                    // written as 1.5 and not as 1,5, which would split into two values. "now()" is
                    // placed as raw SQL so the server stamps actualizado. Two products give
                    // "(id,p1,...),(id,p2,...)".
                    values.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0},{1},{2},{3},{4},{5},{6},@maquinaActualizado)", pagoLiquidacion.idPagoLiquidacion, item.idProducto, item.cantidad, item.precio, item.precioDescuento, item.descuento, "now()"));
                }

                insertProductoPagoLiquidacion.Append(String.Join(",", values));
                insertProductoPagoLiquidacion.Append(";");
                ExecuteNonQuery(insertProductoPagoLiquidacion.ToString());
            }
        }

        /// <summary>
        /// Returns the stored id, or 0 when id generation returns no row or the insert affects no
        /// rows.
        /// </summary>
        public long entityAdd(PagoLiquidacion pagoLiquidacion, TipoConexion tipoConexion)
        {
            long idPagoLiquidacion = 0;
            parameters = new List<MySqlParameter>();

            // A new key is generated only for a new record on the ORIGEN connection. On any other
            // connection, or when an id is already set, the caller's id is inserted as is. The
            // generated id is written back onto the passed object.
            if (pagoLiquidacion.idPagoLiquidacion == 0 && tipoConexion == TipoConexion.ORIGEN)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", pagoLiquidacion.CODIGO_MODELO));
                DataTable tabla = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);

                if (tabla == null || tabla.Rows.Count == 0)
                {
                    return idPagoLiquidacion;
                }

                DataRow row = tabla.Rows[0];
                pagoLiquidacion.idPagoLiquidacion = long.Parse(row["idPagoLiquidacion"].ToString());
            }

            // Clearing the list removes @CODIGO_MODELO so that only the insert's parameters
            // remain.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idPagoLiquidacion", pagoLiquidacion.idPagoLiquidacion));
            parameters.Add(new MySqlParameter("@idProveedor", pagoLiquidacion.proveedor.idProveedor));
            parameters.Add(new MySqlParameter("@factura", pagoLiquidacion.factura));
            parameters.Add(new MySqlParameter("@importe", pagoLiquidacion.importe));
            parameters.Add(new MySqlParameter("@condicionesPago", pagoLiquidacion.condicionesPago));
            parameters.Add(new MySqlParameter("@fechaFactura", pagoLiquidacion.fechaFactura));
            parameters.Add(new MySqlParameter("@fechaRevision", pagoLiquidacion.fechaRevision));
            parameters.Add(new MySqlParameter("@fechaVencimiento", pagoLiquidacion.fechaVencimiento));
            parameters.Add(new MySqlParameter("@observaciones", pagoLiquidacion.observaciones));
            parameters.Add(new MySqlParameter("@estatus", pagoLiquidacion.estatus));
            parameters.Add(new MySqlParameter("@origen", pagoLiquidacion.origen));
            // A Pendiente invoice stores a null payment date, whatever fechaPago holds on the
            // object.
            if (pagoLiquidacion.estatusFactura == EstatusPagoLiquidacion.Pendiente)
            {
                parameters.Add(new MySqlParameter("@fechaPago", null));
            }
            else
            {
                parameters.Add(new MySqlParameter("@fechaPago", pagoLiquidacion.fechaPago));
            }

            parameters.Add(new MySqlParameter("@idSucursal", pagoLiquidacion.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@estatusFactura", pagoLiquidacion.estatusFactura));
            parameters.Add(new MySqlParameter("@usuarioCreacion", pagoLiquidacion.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", pagoLiquidacion.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", pagoLiquidacion.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", pagoLiquidacion.usuarioModificacion));

            int filasAfectadas = ExecuteNonQuery(insert.ToString(), tipoConexion);

            // Product lines are written only after the header row exists. A failed product write
            // does not undo the header.
            if (filasAfectadas > 0)
            {
                agregarProductos(pagoLiquidacion);
                
                idPagoLiquidacion = pagoLiquidacion.idPagoLiquidacion;
            }

            return idPagoLiquidacion;
        }

        /// <summary>
        /// Only the values added below are supplied to the update query, so the supplier, branch,
        /// estatus and creation fields are not sent. Returns the id when at least one row is
        /// affected, otherwise 0.
        /// </summary>
        public long entityUpdate(PagoLiquidacion pagoLiquidacion, TipoConexion tipoConexion)
        {
            long idPagoLiquidacion = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPagoLiquidacion", pagoLiquidacion.idPagoLiquidacion));
            
            parameters.Add(new MySqlParameter("@factura", pagoLiquidacion.factura));
            parameters.Add(new MySqlParameter("@importe", pagoLiquidacion.importe));
            parameters.Add(new MySqlParameter("@condicionesPago", pagoLiquidacion.condicionesPago));
            parameters.Add(new MySqlParameter("@fechaFactura", pagoLiquidacion.fechaFactura));
            parameters.Add(new MySqlParameter("@fechaRevision", pagoLiquidacion.fechaRevision));
            parameters.Add(new MySqlParameter("@fechaVencimiento", pagoLiquidacion.fechaVencimiento));
            parameters.Add(new MySqlParameter("@observaciones", pagoLiquidacion.observaciones));
            // As in entityAdd, a Pendiente invoice sends a null payment date.
            if (pagoLiquidacion.estatusFactura == EstatusPagoLiquidacion.Pendiente)
            {
                parameters.Add(new MySqlParameter("@fechaPago", null));
            }
            else
            {
                parameters.Add(new MySqlParameter("@fechaPago", pagoLiquidacion.fechaPago));
            }
            parameters.Add(new MySqlParameter("@estatusFactura", pagoLiquidacion.estatusFactura));
            parameters.Add(new MySqlParameter("@fechaModificacion", pagoLiquidacion.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", pagoLiquidacion.usuarioModificacion));
            

            int filasAfectadas = ExecuteNonQuery(new ConsultaPagoLiquidacion().actualizarPagoLiquidacion().ToString(), tipoConexion);

            // agregarProductos reuses this same parameters list and adds @maquinaActualizado to
            // it.
            if (filasAfectadas > 0)
            {
                agregarProductos(pagoLiquidacion);
                idPagoLiquidacion = pagoLiquidacion.idPagoLiquidacion;
            }

            return idPagoLiquidacion;
        }

        /// <summary>
        /// Always returns a list, which is empty when the query yields nothing. The date range is
        /// sent as yyyy-MM-dd strings, and the query text itself is built from reporteDTO.
        /// </summary>
        public IEnumerable<PagoLiquidacion> listadoFaturas(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@fechaInicio", reporteDTO.fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", reporteDTO.fechaFin.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@factura", reporteDTO.numeroFacturaPagoLiquidacion));
            DataTable tabla = ExecuteReaderParameters(new ConsultaPagoLiquidacion().listadoFaturas(reporteDTO).ToString(), tipoConexion);
            List<PagoLiquidacion> pagosLiquidacion = new List<PagoLiquidacion>();

            if (tabla!=null && tabla.Rows.Count>0)
            {
                string columnaTreintaDias = "",
                    columnaTreintaySeisDias = "",
                    columnaSesentaYNueveDias = "",
                    columnaMayorNoventa = "";
                int dias = 0;
                DateTime fechaPago = DateTime.MinValue;
                foreach (DataRow row in tabla.Rows)
                {
                    // The four marks and the payment date are reset for each row, so values from
                    // the previous invoice never carry over.
                    columnaTreintaDias = "";
                    columnaTreintaySeisDias = "";
                    columnaSesentaYNueveDias = "";
                    columnaMayorNoventa = "";
                    fechaPago = DateTime.MinValue;
                    dias = int.Parse(row["dias"].ToString());
                   
                    // At most one column gets "a". For example, dias = 45 marks c3160, dias = 91
                    // marks c90, and dias of 0 or less marks none.
                    if (dias > 90)
                    {
                        columnaMayorNoventa = "a";
                    }
                    else if (dias > 0 && dias <= 30)
                    {
                        columnaTreintaDias = "a";
                    }
                    else if (dias > 30 && dias <= 60)
                    {
                        columnaTreintaySeisDias = "a";
                    }
                    else if (dias > 60 && dias <= 90)
                    {
                        columnaSesentaYNueveDias = "a";
                    }

                    // An empty fechaPago cell leaves DateTime.MinValue. This differs from the
                    // 01-01-1900 placeholder used by buscarPagoLiquidacionPorId.
                    if (row["fechaPago"].ToString().Trim().Length > 0)
                    {
                       fechaPago = Convert.ToDateTime(row["fechaPago"].ToString());
                    }

                    pagosLiquidacion.Add(new PagoLiquidacion()
                    {
                        idPagoLiquidacion = long.Parse(row["idPagoLiquidacion"].ToString()),
                        descripcionProveedor = row["descripcionProveedor"].ToString(),
                        factura = row["factura"].ToString(),
                        importe = double.Parse(row["importe"].ToString()),
                        condicionesPago = int.Parse(row["condicionesPago"].ToString()),
                        fechaFactura = Convert.ToDateTime(row["fechaFactura"].ToString()),
                        fechaRevision = Convert.ToDateTime(row["fechaRevision"].ToString()),
                        fechaVencimiento = Convert.ToDateTime(row["fechaVencimiento"].ToString()),
                        fechaPago = fechaPago,
                        observaciones = row["observaciones"].ToString(),
                        estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString()),
                        estatusFactura = (EstatusPagoLiquidacion)int.Parse(row["estatusFactura"].ToString()),
                        c130 = columnaTreintaDias,
                        c3160 = columnaTreintaySeisDias,
                        c6190 = columnaSesentaYNueveDias,
                        c90 = columnaMayorNoventa,
                        dias = dias
                    });
                }
                    
            }

            return pagosLiquidacion;
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            // Removal and unfiltered listing are not available through this repository and throw
            // on every call.
            throw new NotSupportedException();
        }

        public IEnumerable<PagoLiquidacion> entityList()
        {
            throw new NotSupportedException();
        }
        
    }

}
