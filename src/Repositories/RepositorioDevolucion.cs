/*
 * Persists and reads product returns recorded against a sale or another source element, together
 * with their per-product detail rows. guardar first asks the database for a date identifier,
 * branch sequence numbers and a time-based id. It then inserts the header, and finally inserts
 * every detail row in one multi-row statement. buscar reverses this: it reads the header, then
 * reads the details joined to the product table. Other methods check whether an element already
 * has returns, total the returned quantities per product, cancel a return and change its financial
 * status. Every method replaces the inherited parameters field before its query runs.
 */
using Common;
using Common.Cache;
using Common.Entities;
using Common.Objetos;
using Common.Querys;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioDevolucion : RepositorioMaestro , IRepositorioDevolucion
    {

        #region ATRIBUTOS
        private StringBuilder insert;
        private StringBuilder selectSecuenciaIdentificador;
        private StringBuilder insertProductodevolucion;
        private StringBuilder selectDevolucionByConsecutivo;
        private StringBuilder selectProductosDevolucion;
        private StringBuilder selectValidarDevolucionExistente;
        private StringBuilder selectCantidadDevueltaProducto;
        private StringBuilder updateCancelaDevolucion;
        private StringBuilder updateEstatusFinanciero;

        #endregion

        #region CONSTRUCTOR
        public RepositorioDevolucion()
        {

            // Template whose {0} slot guardar fills with an extra column or with an empty string.
            // identificador is the current date as yymmdd, and consecutivo and folio come from
            // obtenerSecuencia per branch. idDevolucion is CODIGO_MODELO followed by the first 16
            // characters of a year-to-microseconds timestamp, which keeps the time down to
            // hundredths of a second.
            selectSecuenciaIdentificador = new StringBuilder("select date_format(NOW(),'%y%m%d') as identificador, "+
                "obtenerSecuencia('DEVOLUCION',@idSucursal) as consecutivo, " +
                "CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idDevolucion, " +
                "obtenerSecuencia('34',@idSucursal) as folio {0} ");
            
            // Header insert. It does not set estatus, the cancellation columns or the modification
            // columns.
            insert = new StringBuilder(string.Format("insert into {0} (idDevolucion,identificador,consecutivo,elemento,"+
                "idElemento,consecutivoElemento,fechaElemento,monto,idSucursal,atiende,usuarioCreacion,"+
                "fechaCreacion,motivo,idSucursalOrigen, folio, estatusFinanciero) values "
                + "(@idDevolucion,@identificador,@consecutivo,@elemento,@idElemento,@consecutivoElemento,@fechaElemento,@monto,@idSucursal,@atiende,@usuarioCreacion,"+
                "@fechaCreacion,@motivo,@idSucursalOrigen,@folio,@estatusFinanciero)",Tablas.DEVOLUCION));
            
            selectDevolucionByConsecutivo = new StringBuilder(string.Format("select idDevolucion,identificador,consecutivo,elemento,idElemento,"+
                "consecutivoElemento,fechaElemento,monto,idSucursal,atiende,usuarioCreacion,fechaCreacion,"+
                "motivo,idSucursalOrigen,estatus,usuarioCancelacion,fechaCancelacion,motivoCancelacion,folio,"+
                "estatusFinanciero,fechaModificacion,usuarioModificacion,comentariosEstatus from {0} where consecutivo=@consecutivo and identificador=@identificador ",Tablas.DEVOLUCION));

            // Detail rows joined to the product table to add the internal code, description,
            // reference product and sale quantity.
            selectProductosDevolucion = new StringBuilder(string.Format("select A.idProductoDevolucion,A.idDevolucion,A.idProducto,A.cantidad,"+
	            "A.cantidadDevolver,A.precio,A.importe,A.iva,A.subtotal,A.descuento,A.total,B.codigoInterno,B.descripcion,"+
                "B.productoReferencia,B.cantidadVenta from {0} A inner join {1} B on (A.idProducto=B.idProducto) where A.idDevolucion=@idDevolucion ",Tablas.PRODUCTO_DEVOLUCION,Tablas.PRODUCTO));

            // Any header for the same element type and element id counts, whatever its status.
            selectValidarDevolucionExistente = new StringBuilder(string.Format("select idDevolucion from {0} where elemento=@elemento and idElemento=@idElemento ",Tablas.DEVOLUCION));
            
            // Sums cantidadDevolver per product over all returns of one element, counting only
            // detail rows whose estatus is 0. The tab at the start of the second literal is what
            // separates inner from join.
            selectCantidadDevueltaProducto = new StringBuilder(string.Format("select B.idProducto, sum(cantidadDevolver) as cantidadDevueltaProducto from {0} A inner"+
	            "\tjoin {1} B on (A.idDevolucion=B.idDevolucion) where A.idElemento=@idElemento and A.elemento=@elemento and B.estatus=0 group by B.idProducto ",Tablas.DEVOLUCION,Tablas.PRODUCTO_DEVOLUCION));

            // Two statements run in one batch. The header gets the new status and the cancellation
            // data, then every detail row of the same idDevolucion gets the same status. This
            // changes which rows selectCantidadDevueltaProducto counts.
            updateCancelaDevolucion = new StringBuilder(string.Format("update {0} set estatus=@estatus,fechaCancelacion=@fechaCancelacion,usuarioCancelacion=@usuarioCancelacion, "+
                "motivoCancelacion=@motivoCancelacion where idDevolucion=@idDevolucion and identificador=@identificador and consecutivo=@consecutivo;  "+
                "update {1} set estatus=@estatus where idDevolucion=@idDevolucion",Tablas.DEVOLUCION,Tablas.PRODUCTO_DEVOLUCION));

            // Changes only the financial status and its audit columns, matched by idDevolucion.
            updateEstatusFinanciero = new StringBuilder(string.Format("update {0} set estatusFinanciero=@estatusFinanciero,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion, "+
            "comentariosEstatus=@comentariosEstatus where idDevolucion=@idDevolucion ",Tablas.DEVOLUCION));
        }
        #endregion

        #region METODOS

        /// <summary>
        /// Returns a DTO with idDevolucion, consecutivo, identificador and folio once the header
        /// insert reports more than zero. Returns null when the sequence query yields no row or the
        /// header insert reports zero. The devolucion argument is updated in place with the
        /// generated numbers.
        /// </summary>
        public DevolucionDTO guardar(Devolucion devolucion,TipoConexion tipoConexion)
        {

            DevolucionDTO result = null;
            // Rebuilt on every call because Append below adds this call's value tuples to the
            // builder. Reusing one builder would carry earlier tuples into the next insert.
            insertProductodevolucion = new StringBuilder(string.Format("insert into {0} (idDevolucion,idProducto,cantidad,cantidadDevolver," +
                "precio,importe,iva,subtotal,descuento,total) values ",Tablas.PRODUCTO_DEVOLUCION));
            parameters = new List<MySqlParameter>();
            // The branch for the sequences comes from the logged-in user's current branch, not
            // from devolucion.sucursal, which the header uses.
            parameters.Add(new MySqlParameter("@idSucursal",UsuarioLoginCache.sucursalActual.idSucursal));
            parameters.Add(new MySqlParameter("@CODIGO_MODELO", devolucion.CODIGO_MODELO));
            // For a sale return the template also draws sequence '29' into consecutivoElemento.
            // For other elements {0} becomes empty and the caller's consecutivoElemento is kept.
            string sql = string.Format(selectSecuenciaIdentificador.ToString(),devolucion.elemento==ElementoDevolucion.VENTA? ", obtenerSecuencia('29',@idSucursal) as consecutivoElemento":"");
            // Runs on the caller's connection type, the same one used for both inserts below.
            DataTable dt = ExecuteReaderParameters(sql, tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row is read.
                DataRow row = dt.Rows[0];
                devolucion.idDevolucion = long.Parse(row["idDevolucion"].ToString());
                devolucion.consecutivo = int.Parse(row["consecutivo"].ToString());
                devolucion.identificador = int.Parse(row["identificador"].ToString());
                devolucion.folio = int.Parse(row["folio"].ToString());
                if (devolucion.elemento == ElementoDevolucion.VENTA)
                {
                    devolucion.consecutivoElemento= int.Parse(row["consecutivoElemento"].ToString());
                }
                // Cleared because the list still holds @idSucursal and @CODIGO_MODELO from the
                // sequence query; the header insert adds its own @idSucursal.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idDevolucion",devolucion.idDevolucion));
                parameters.Add(new MySqlParameter("@identificador",devolucion.identificador));
                parameters.Add(new MySqlParameter("@consecutivo",devolucion.consecutivo));
                parameters.Add(new MySqlParameter("@elemento",devolucion.elemento));
                parameters.Add(new MySqlParameter("@idElemento",devolucion.idElemento));
                parameters.Add(new MySqlParameter("@consecutivoElemento",devolucion.consecutivoElemento));
                parameters.Add(new MySqlParameter("@fechaElemento",devolucion.fechaElemento));
                parameters.Add(new MySqlParameter("@monto",devolucion.monto));
                parameters.Add(new MySqlParameter("@idSucursal",devolucion.sucursal.idSucursal));
                parameters.Add(new MySqlParameter("@atiende",devolucion.atiende));
                parameters.Add(new MySqlParameter("@usuarioCreacion",devolucion.usuarioCreacion));
                parameters.Add(new MySqlParameter("@fechaCreacion",devolucion.fechaCreacion));
                parameters.Add(new MySqlParameter("@motivo",devolucion.motivo));
                parameters.Add(new MySqlParameter("@idSucursalOrigen",devolucion.sucursalOrigen.idSucursal));
                parameters.Add(new MySqlParameter("@folio", devolucion.folio));
                parameters.Add(new MySqlParameter("@estatusFinanciero", (int)devolucion.estatusFinanciero));
                int result2 = ExecuteNonQuery(insert.ToString(),tipoConexion);
                if (result2 > 0)
                {
                    List<String> lstProductos = new List<string>();
                    foreach (ProductoDevolucion productoDevolucion in devolucion.productosDevolucion)
                    {
                        // Values are written into the SQL text rather than bound as parameters.
                        // InvariantCulture keeps '.' as the decimal separator, so a price of 12.5
                        // stays 12.5 instead of becoming 12,5, which would split into two values.
                        // Each tuple starts with the idDevolucion generated above.
                        lstProductos.Add(String.Format(CultureInfo.InvariantCulture, "({0},{1},{2},{3},{4},{5},{6},{7},{8},{9})", devolucion.idDevolucion, productoDevolucion.idProducto, productoDevolucion.cantidad,
                            productoDevolucion.cantidadDevolver, productoDevolucion.precio,
                            productoDevolucion.importe, productoDevolucion.iva, productoDevolucion.subtotal, productoDevolucion.descuento, productoDevolucion.total));
                    }
                    // All tuples join into one statement, so every product goes to the database in
                    // a single call.
                    insertProductodevolucion.Append(string.Join(",", lstProductos));
                    insertProductodevolucion.Append(";");
                    // The DTO below is built whatever this second call returns.
                    result2 = ExecuteNonQuery(insertProductodevolucion.ToString(), tipoConexion);

                    result = new DevolucionDTO();
                    result.idDevolucion = devolucion.idDevolucion;
                    result.consecutivo = devolucion.consecutivo;
                    result.identificador = devolucion.identificador;
                    result.folio = devolucion.folio;
                    return result;
                }

            }

            return result;
        }
        public long entityAdd(Devolucion devolucion, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Devolucion> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(Devolucion entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads one return by the DTO's consecutivo, identificador and folio, using query text
        /// that ConsultaDevolucion builds from identificador. Returns null when nothing matches;
        /// otherwise returns the header from the first row plus its products.
        /// </summary>
        public Devolucion buscar(DevolucionDTO devolucionDTO, TipoConexion tipoConexion)
        {
            Devolucion result = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@consecutivo",devolucionDTO.consecutivo));
            parameters.Add(new MySqlParameter("@identificador",devolucionDTO.identificador));
            parameters.Add(new MySqlParameter("@folio", devolucionDTO.folio));

            DataTable dt = ExecuteReaderParameters(new ConsultaDevolucion().buscar(devolucionDTO.identificador).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                result = new Devolucion();

                DataRow row = dt.Rows[0];
                result.idDevolucion= long.Parse(row["idDevolucion"].ToString());
                result.identificador= int.Parse(row["identificador"].ToString());
                result.consecutivo= int.Parse(row["consecutivo"].ToString());
                result.elemento = (ElementoDevolucion)int.Parse(row["elemento"].ToString());
                result.idElemento = long.Parse(row["idElemento"].ToString());
                result.consecutivoElemento = int.Parse(row["consecutivoElemento"].ToString());
                result.fechaElemento=Convert.ToDateTime(row["fechaElemento"].ToString());
                result.monto=double.Parse(row["monto"].ToString());
                // The row must also carry an abreviatura column for the branch.
                result.sucursal = new Sucursal() {
                    idSucursal = long.Parse(row["idSucursal"].ToString()),
                    abreviatura = row["abreviatura"].ToString()
                };
                result.atiende=row["atiende"].ToString();
                result.usuarioCreacion= row["usuarioCreacion"].ToString();
                result.fechaCreacion= Convert.ToDateTime(row["fechaCreacion"].ToString());
                result.motivo= row["motivo"].ToString();
                result.sucursalOrigen = new Sucursal() { idSucursal = long.Parse(row["idSucursalOrigen"].ToString()) };
                result.estatus = (EstatusVentas)int.Parse(row["estatus"].ToString());
                result.estatusFinanciero = (EstatusMovimientoFinanciero)int.Parse(row["estatusFinanciero"].ToString());
                result.usuarioCancelacion = row["usuarioCancelacion"].ToString();
                // A NULL cancellation date reads as an empty string, so fechaCancelacion is set
                // only for rows that have one.
                if (row["fechaCancelacion"].ToString().Trim().Length > 0)
                {
                    result.fechaCancelacion = Convert.ToDateTime(row["fechaCancelacion"].ToString());
                }
                result.motivoCancelacion = row["motivoCancelacion"].ToString();
                result.folio =int.Parse(row["folio"].ToString());
                result.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                result.usuarioModificacion = row["usuarioModificacion"].ToString();
                result.comentariosEstatus = row["comentariosEstatus"].ToString();
                
                

                // The detail query reuses the list with only @idDevolucion, and it runs only after
                // a header was found.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idDevolucion", result.idDevolucion));
                dt = ExecuteReaderParameters(selectProductosDevolucion.ToString(), tipoConexion);
                // When there are no detail rows, productosDevolucion is not assigned here.
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<ProductoDevolucion> lista = new List<ProductoDevolucion>();
                    foreach (DataRow rowPro in dt.Rows)
                    {
                        lista.Add(new ProductoDevolucion() {
                            idProductoDevolucion= int.Parse(rowPro["idProductoDevolucion"].ToString()),
                            idDevolucion= long.Parse(rowPro["idDevolucion"].ToString()),
                            idProducto= long.Parse(rowPro["idProducto"].ToString()),
                            cantidad= double.Parse(rowPro["cantidad"].ToString()),
                            cantidadDevolver= double.Parse(rowPro["cantidadDevolver"].ToString()),
                            precio= double.Parse(rowPro["precio"].ToString()),
                            importe= double.Parse(rowPro["importe"].ToString()),
                            iva= double.Parse(rowPro["iva"].ToString()),
                            subtotal= double.Parse(rowPro["subtotal"].ToString()),
                            descuento= double.Parse(rowPro["descuento"].ToString()),
                            total= double.Parse(rowPro["total"].ToString()),
                            codigoInterno= rowPro["codigoInterno"].ToString(),
                            descripcion=rowPro["descripcion"].ToString(),
                            productoReferencia=long.Parse(rowPro["productoReferencia"].ToString()),
                            cantidadVenta= double.Parse(rowPro["cantidadVenta"].ToString()),
                        });
                    }
                    result.productosDevolucion = lista;
                }

                    return result;
            }
                
            
            return result;
        }

        /// <summary>
        /// Returns true when at least one return header exists for this element type and id, with
        /// no filter on its status.
        /// </summary>
        public bool existeDevolucion(ElementoDevolucion elemento,long idElemento,TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@elemento",elemento));
            parameters.Add(new MySqlParameter("@idElemento",idElemento));
            DataTable dt = ExecuteReaderParameters(selectValidarDevolucionExistente.ToString(),tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns rows of idProducto and cantidadDevueltaProducto, or null rather than an empty
        /// table. Two estatus-0 detail rows of 2 and 3 units for one product give a single row
        /// showing 5.
        /// </summary>
        public DataTable cantidadDevueltaProducto(ElementoDevolucion elemento, long idElemento, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@elemento", elemento));
            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            DataTable dt = ExecuteReaderParameters(selectCantidadDevueltaProducto.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt;
            }
            return null;
        }

        /// <summary>
        /// Runs both update statements with one parameter set. When the batch reports more than
        /// zero, returns a DTO whose estatus is always CANCELADA, whatever devolucion.estatus held;
        /// otherwise returns null.
        /// </summary>
        public DevolucionDTO cancelar(Devolucion devolucion, TipoConexion tipoConexion)
        {
            DevolucionDTO result = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idDevolucion", devolucion.idDevolucion));
            parameters.Add(new MySqlParameter("@identificador", devolucion.identificador));
            parameters.Add(new MySqlParameter("@consecutivo", devolucion.consecutivo));
            // This same value is written to the header and to every detail row.
            parameters.Add(new MySqlParameter("@estatus", devolucion.estatus));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", devolucion.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", devolucion.fechaCancelacion));
            parameters.Add(new MySqlParameter("@motivoCancelacion", devolucion.motivoCancelacion));

            int cadena = ExecuteNonQuery(updateCancelaDevolucion.ToString(), tipoConexion);
            if (cadena > 0)
            {
                result = new DevolucionDTO();
                result.idDevolucion = devolucion.idDevolucion;
                result.consecutivo = devolucion.consecutivo;
                result.identificador = devolucion.identificador;
                result.estatus = EstatusVentas.CANCELADA;
                return result;
            }
            return result;
        }
        /// <summary>
        /// Returns idDevolucion when the update reports more than zero, and 0 otherwise.
        /// </summary>
        public long cambiarEstatusFinanciero(Devolucion devolucion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idDevolucion", devolucion.idDevolucion));
            parameters.Add(new MySqlParameter("@estatusFinanciero", devolucion.estatusFinanciero));
            parameters.Add(new MySqlParameter("@fechaModificacion",devolucion.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", devolucion.usuarioModificacion));
            parameters.Add(new MySqlParameter("@comentariosEstatus", devolucion.comentariosEstatus));

            int cadena = ExecuteNonQuery(updateEstatusFinanciero.ToString(), tipoConexion);
            if (cadena > 0)
            {
               return devolucion.idDevolucion;
            }
            return 0;
        }
        #endregion
    }
}
