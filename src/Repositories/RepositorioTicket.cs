/*
 * Stores and reads sales tickets and their product lines in MySQL, and updates their print, cancel
 * and payment state. Every SQL string is built once in the constructor, except the product insert,
 * which each save rebuilds. The query helpers are given only SQL and sometimes a connection type,
 * so each call relies on the inherited `parameters` list being replaced or cleared just before it.
 * Saving first asks the database for the identifier, consecutive number and id, then inserts the
 * ticket and then all of its product rows in one multi-row statement.
 */
using Common.Cache;
using Common.Entities;
using Common.Objetos;
using Common.Utils;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioTicket : RepositorioMaestro, IRepositorioTicket, IRepositorioGenerico<Ticket>
    {
        StringBuilder selectSecuenciaIdentificador;
        StringBuilder insertTicket;
        StringBuilder insertProductoTicket;
        StringBuilder selectTicket;
        StringBuilder selectTicketPorId;
        StringBuilder selectProductosTicket;
        StringBuilder updateNumeroImpresion;
        StringBuilder updateCancelarTicket;
        StringBuilder updatePagarTicket;

        public RepositorioTicket()
        {
            insertTicket = new StringBuilder(string.Format("insert into {0} " +
            "(idTicket,identificador,consecutivo,monto,idSucursal,descuento,pagado,atiende,estatus,numeroImpresion,usuarioCreacion,fechaCreacion)" +
            "values " +
            "(@idTicket,@identificador,@consecutivo,@monto,@idSucursal,@descuento,@pagado,@atiende,@estatus,@numeroImpresion,@usuarioCreacion,@fechaCreacion)",Tablas.TICKET));

            // Returns one row: identificador is today's date as six digits (two-digit year, month,
            // day), consecutivo comes from the database function obtenerSecuencia for @idSucursal,
            // and idTicket joins @CODIGO_MODELO to the first 16 of the 20 timestamp characters,
            // which keeps the time down to two fraction-of-second digits.
            selectSecuenciaIdentificador = new StringBuilder("select date_format(NOW(),'%y%m%d') as identificador, obtenerSecuencia('TICKET',@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idTicket");

            selectTicket = new StringBuilder(string.Format("select idTicket, identificador,consecutivo,monto,descuento,pagado,atiende,estatus,numeroImpresion,fechaCreacion,fechaCancelacion,usuarioPago,fechaPago,impreso,idSucursal "+
                "from {0} " +
                "where identificador=@identificador and consecutivo=@consecutivo and idSucursal=@idSucursal",Tablas.TICKET)); 

            selectTicketPorId = new StringBuilder(string.Format("select idTicket, identificador,consecutivo,monto,descuento,pagado,atiende,estatus,numeroImpresion,fechaCreacion,fechaCancelacion,usuarioPago,fechaPago,impreso,idSucursal " +
               "from {0} " +
               "where idTicket=@idTicket", Tablas.TICKET));

            // A line's own descripcion is used unless it is empty or only spaces, in which case
            // the product table's descripcion is used.
            selectProductosTicket = new StringBuilder(string.Format("select A.idTicket,A.idProducto,A.cantidad,A.precio,A.importe,A.iva,A.subtotal,A.descuento,A.total,B.codigoInterno,(case length(trim(A.descripcion)) when 0 then B.descripcion else A.descripcion end) as descripcion,B.productoReferencia,B.cantidadVenta,A.idSucursal,A.atipica,A.consecutivoPromocion,A.precioCompra,B.peso,A.idProductoPromocion " +
                "from {0} A inner join {1} B on (A.idProducto=B.idProducto) " +
                "where A.idticket=@idticket",Tablas.PRODUCTO_TICKET,Tablas.PRODUCTO));

            // Each call adds one to the print count and marks the ticket as printed, whatever its
            // previous value.
            updateNumeroImpresion = new StringBuilder(string.Format("update {0} set numeroImpresion=numeroImpresion+1,impreso=1 where idTicket=@idTicket", Tablas.TICKET));

            updateCancelarTicket = new StringBuilder(string.Format("update {0} set motivoCancelacion=@motivoCancelacion, usuarioCancelacion=@usuarioCancelacion, fechaCancelacion=@fechaCancelacion, estatus=@estatus where idTicket=@idTicket",Tablas.TICKET));
        
            updatePagarTicket = new StringBuilder(string.Format("update {0} set pagado=@pagado, estatus=@estatus, fechaPago=@fechaPago, usuarioPago=@usuarioPago where idTicket=@idTicket",Tablas.TICKET));
        }

        /// <summary>
        /// Returns a DTO with the new keys, or null when the key query yields no row or the ticket
        /// insert changes no row. The passed ticket is changed in place: its keys are set, and so
        /// is monto when it was zero.
        /// </summary>
        public TicketDTO guardar(Ticket ticket)
        {
            TicketDTO resultado = null;
            int rows;
            // Rebuilt on every save because the value rows are appended to this builder; reusing
            // the constructor's copy would keep earlier tickets' rows.
            insertProductoTicket = new StringBuilder(string.Format("insert into {0} " +
                "(idTicket,idProducto,cantidad,precio,importe,iva,subtotal,descuento,total,idSucursal,atipica,consecutivoPromocion,precioCompra,idProductoPromocion,descripcion) values ",Tablas.PRODUCTO_TICKET));

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            parameters.Add(new MySqlParameter("@CODIGO_MODELO", ticket.CODIGO_MODELO));


            // The sucursal comes from the login cache here and in the insert, not from the ticket.
            DataTable resultTicket = ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), TipoConexion.Default);
            if (resultTicket != null && resultTicket.Rows.Count > 0)
            {
                DataRow row = resultTicket.Rows[0];
                ticket.identificador = int.Parse(row["identificador"].ToString());
                ticket.consecutivo = int.Parse(row["consecutivo"].ToString());
                // The generated id is text and passes through Utils.ajustarId before being parsed
                // as a long.
                ticket.idTicket = long.Parse(Utils.ajustarId(row["idTicket"].ToString()));

                // Example: monto 0 with line totals 10.5 and 4.5 stores monto 15. A nonzero monto
                // is kept even when it differs from the lines.
                if (ticket.monto == 0 && ticket.productosTicket.Count() > 0) {
                    ticket.monto = ticket.productosTicket.Sum(x => x.total);
                }

                // Clearing is needed because the same list now carries the insert's parameters;
                // the key query's parameters would otherwise remain in it.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idTicket", ticket.idTicket));
                parameters.Add(new MySqlParameter("@identificador", ticket.identificador));
                parameters.Add(new MySqlParameter("@consecutivo", ticket.consecutivo));
                parameters.Add(new MySqlParameter("@monto", ticket.monto));
                parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
                parameters.Add(new MySqlParameter("@descuento", ticket.descuento));
                parameters.Add(new MySqlParameter("@pagado", ticket.pagado));
                parameters.Add(new MySqlParameter("@atiende", ticket.atiende));
                parameters.Add(new MySqlParameter("@estatus", ticket.estatus));
                parameters.Add(new MySqlParameter("@numeroImpresion", ticket.numeroImpresion));
                parameters.Add(new MySqlParameter("@usuarioCreacion", ticket.usuarioCreacion));
                parameters.Add(new MySqlParameter("@fechaCreacion", ticket.fechaCreacion));

                rows = ExecuteNonQuery(insertTicket.ToString());

                if (rows > 0)
                {
                    // Numeric values are written straight into the SQL text, while each
                    // description goes in as its own parameter.
                    List<string> valores = new List<string>();
                    parameters.Clear();
                    int indice = 0;
                    
                    foreach (ProductoTicket producto in ticket.productosTicket)
                    {
                        // InvariantCulture writes decimals with a point, so 12.5 stays "12.5"
                        // under a locale with a decimal comma and does not split into two SQL
                        // values. Each row's placeholder carries its index, so the first row uses
                        // @descripcion0, the second @descripcion1.
                        valores.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},@descripcion{14})",
                        ticket.idTicket,
                        producto.idProducto,
                        producto.cantidad,
                        producto.precio,
                        producto.importe,
                        producto.iva,
                        producto.subtotal,
                        producto.descuento,
                        producto.total,
                        producto.idSucursal,
                        producto.atipica,
                        producto.consecutivoPromocion,
                        producto.precioCompra,
                        producto.idProductoPromocion,
                        indice));
                        // A null alternative description is stored as an empty string, which the
                        // product select then replaces with the product's own description.
                        parameters.Add(new MySqlParameter("@descripcion" + indice, producto.descripcionAlternativa ?? string.Empty));
                        indice++;
                    }

                    insertProductoTicket.Append(string.Join(",", valores));
                    insertProductoTicket.Append(";");

                    // The affected-row count of this insert is not checked; the DTO below is built
                    // in either case.
                    rows = ExecuteNonQuery(insertProductoTicket.ToString());


                    resultado = new TicketDTO()
                    {
                        idTicket = ticket.idTicket,
                        consecutivo = ticket.consecutivo,
                        identificador = ticket.identificador,
                    };
                }
            }
            return resultado;
        }

        /// <summary>
        /// Uses the default connection of ExecuteNonQuery and ignores how many rows changed.
        /// </summary>
        public void actualizarNumeroImpresion(long idTicket)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTicket", idTicket));
            ExecuteNonQuery(updateNumeroImpresion.ToString());
        }

        /// <summary>
        /// Throws NotSupportedException; tickets are saved through guardar.
        /// </summary>
        public long entityAdd(Ticket ticket, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws NotSupportedException.
        /// </summary>
        public IEnumerable<Ticket> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws NotSupportedException.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws NotSupportedException; state changes go through cancelar, pagar and
        /// actualizarNumeroImpresion.
        /// </summary>
        public long entityUpdate(Ticket entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Fills the passed ticket and returns it, or returns null when no ticket matches or the
        /// ticket has no product lines.
        /// </summary>
        public Ticket getEntityByParameters(Ticket ticket)
        {
            DataTable result = new DataTable();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@identificador", ticket.identificador));
            parameters.Add(new MySqlParameter("@consecutivo", ticket.consecutivo));
            parameters.Add(new MySqlParameter("@idSucursal", ticket.idSucursal));
            // All four parameters are added whichever query runs; each query uses only the ones it
            // names.
            parameters.Add(new MySqlParameter("@idTicket", ticket.idTicket));
            // An idTicket of 0 means a lookup by identificador, consecutivo and idSucursal; any
            // other value looks up by idTicket alone.
            if (ticket.idTicket == 0L)
            {
                result = ExecuteReaderParameters(selectTicket.ToString());
            }
            else {
                result = ExecuteReaderParameters(selectTicketPorId.ToString());
            }
            if (result != null && result.Rows.Count > 0)
            {
                DataRow row = result.Rows[0];
                ticket.idTicket = long.Parse(row["idTicket"].ToString());
                ticket.identificador = int.Parse(row["identificador"].ToString());
                ticket.consecutivo = int.Parse(row["consecutivo"].ToString());
                ticket.monto = double.Parse(row["monto"].ToString());
                ticket.pagado = bool.Parse(row["pagado"].ToString());
                ticket.monto = double.Parse(row["monto"].ToString());
                ticket.descuento = double.Parse(row["descuento"].ToString());
                ticket.atiende = row["atiende"].ToString();
                ticket.estatus = (EstatusVentas)int.Parse(row["estatus"].ToString());
                ticket.numeroImpresion = int.Parse(row["numeroImpresion"].ToString());
                ticket.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                DateTime fecCancelacion;
                // A NULL column gives an empty string, TryParse fails, and the ticket keeps the
                // cancellation date it already had.
                if (DateTime.TryParse(row["fechaCancelacion"].ToString(), out fecCancelacion)) {
                    ticket.fechaCancelacion = fecCancelacion;
                }
                ticket.usuarioPago = row["usuarioPago"].ToString();
                ticket.impreso = bool.Parse(row["impreso"].ToString());
                ticket.idSucursal = long.Parse(row["idSucursal"].ToString());

                DateTime fecPago;
                // Handled like the cancellation date: a NULL payment date leaves fechaPago
                // unchanged.
                if (DateTime.TryParse(row["fechaPago"].ToString(), out fecPago)) {
                    ticket.fechaPago = fecPago;
                }

                // The product query is keyed by the id read from the row, so it also works when
                // the lookup was by identificador and consecutivo.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idTicket", ticket.idTicket));
                result = ExecuteReaderParameters(selectProductosTicket.ToString());

                if (result != null && result.Rows.Count > 0)
                {
                    List<ProductoTicket> productos = new List<ProductoTicket>();
                    foreach (DataRow rowProducto in result.Rows)
                    {
                        productos.Add(new ProductoTicket()
                        {
                            idTicket = long.Parse(rowProducto["idTicket"].ToString()),
                            idProducto = long.Parse(rowProducto["idProducto"].ToString()),
                            cantidad = double.Parse(rowProducto["cantidad"].ToString()),
                            precio = double.Parse(rowProducto["precio"].ToString()),
                            importe = double.Parse(rowProducto["importe"].ToString()),
                            iva = double.Parse(rowProducto["iva"].ToString()),
                            subtotal = double.Parse(rowProducto["subtotal"].ToString()),
                            descuento = double.Parse(rowProducto["descuento"].ToString()),
                            total = double.Parse(rowProducto["total"].ToString()),
                            codigoInterno = rowProducto["codigoInterno"].ToString(),
                            descripcion = (int.Parse(rowProducto["consecutivoPromocion"].ToString()) > 0) ? (rowProducto["descripcion"].ToString().ToUpper() + "*****PROMO*****") : rowProducto["descripcion"].ToString().ToUpper(),
                            productoReferencia = long.Parse(rowProducto["productoReferencia"].ToString()),
                            cantidadVenta = double.Parse(rowProducto["cantidadVenta"].ToString()),
                            idSucursal = long.Parse(rowProducto["idSucursal"].ToString()),
                            atipica = bool.Parse(rowProducto["atipica"].ToString()),
                            consecutivoPromocion = int.Parse(rowProducto["consecutivoPromocion"].ToString()),
                            precioCompra = double.Parse(rowProducto["precioCompra"].ToString()),
                            peso = double.Parse(rowProducto["peso"].ToString()),
                            idProductoPromocion = long.Parse(rowProducto["idProductoPromocion"].ToString())
                        });
                    }
                    ticket.productosTicket = productos;
                    return ticket;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the cancellation fields and the status the caller put on the ticket. It returns
        /// the ticket's id whether or not a row changed.
        /// </summary>
        public long cancelar(Ticket ticket)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@motivoCancelacion", ticket.motivoCancelacion));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", ticket.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", ticket.fechaCancelacion));
            parameters.Add(new MySqlParameter("@estatus", ticket.estatus));
            parameters.Add(new MySqlParameter("@idTicket", ticket.idTicket));

            ExecuteNonQuery(updateCancelarTicket.ToString());

            return ticket.idTicket;
        }

        /// <summary>
        /// Returns true only when the update changes at least one row.
        /// </summary>
        public bool pagar(long idTicket, EstatusVentas estatusVentas) {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@estatus", estatusVentas));
            // ESPERA stores pagado as 0; any other status stores 1.
            parameters.Add(new MySqlParameter("@pagado", estatusVentas == EstatusVentas.ESPERA ? 0 : 1));
            // The payment time is the local clock and the user comes from the login cache, not
            // from the caller.
            parameters.Add(new MySqlParameter("@fechaPago", DateTime.Now));
            parameters.Add(new MySqlParameter("@idTicket", idTicket));
            parameters.Add(new MySqlParameter("@usuarioPago", UsuarioLoginCache.username));

            int resultado = ExecuteNonQuery(updatePagarTicket.ToString());
            if (resultado > 0)
            {
                return true;
            }
            return false;
            
        }

        /// <summary>
        /// Reads only the status column, through the given connection type, and matches on both
        /// idTicket and idSucursal.
        /// </summary>
        public EstatusVentas obtenerEstatusTicket(long idTicket, long idSucursal,TipoConexion tipoConexion) {
            // ACTIVO is returned when no row matches, so a missing ticket cannot be told apart
            // from an active one.
            EstatusVentas estatus = EstatusVentas.ACTIVO;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idTicket", idTicket));
            parameters.Add(new MySqlParameter("@idSucursal",idSucursal));
            DataTable result = ExecuteReaderParameters(String.Format("select estatus from {0} where idTicket=@idTicket and idSucursal=@idSucursal ",Tablas.TICKET),tipoConexion);
            if (result != null && result.Rows.Count > 0) {
                estatus = (EstatusVentas)(Int32.Parse(result.Rows[0]["estatus"].ToString()));
            }
            return estatus;
        }
    }
}
