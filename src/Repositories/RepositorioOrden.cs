/*
 * Stores and reads orders and their product lines in MySQL. guardar inserts the order header, then
 * all of its product lines in a single multi-row insert. For a new order on the principal
 * connection it first asks the database for the idOrden and consecutivo. buscar loads a header by
 * branch, consecutivo and type, then its product lines, and numbers them into pages. The other
 * public methods each run one update or query. Every method fills the inherited parameters list
 * and then calls ExecuteNonQuery or ExecuteReaderParameters without passing it, so the list must
 * be rebuilt or cleared before each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Common.Entities;
using MySql.Data.MySqlClient;
using Common.ValueObjects;
using DataAccess.Contracts;
using Common.Querys;
using Common.Objetos;
using Common.Utils;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Implements IRepositorioOrden with order-specific methods; the generic entityAdd,
    /// entityRemove, entityUpdate and entityList members all throw NotSupportedException.
    /// </summary>
    public class RepositorioOrden : RepositorioMaestro, IRepositorioOrden
    {

        /// <summary>
        /// Header insert covering all 22 order columns; built once in the constructor because it is
        /// only converted to a string and never appended to.
        /// </summary>
        private StringBuilder insertOrden;
        /// <summary>
        /// Not built in the constructor: guardar recreates it on every call, because it appends
        /// value tuples and a reused builder would keep the previous order's tuples.
        /// </summary>
        private StringBuilder insertProductoOrden;
        /// <summary>
        /// Built in the constructor and used only by guardar, for a new order saved on the
        /// principal connection.
        /// </summary>
        private StringBuilder selectSecuenciaIdentificador;
        private StringBuilder updateSurtirOrden;
        private StringBuilder updateCancelarDescontinuarOrden;

        public RepositorioOrden()
        {
            insertOrden = new StringBuilder(string.Format("insert into {0} (idOrden,consecutivo,tipoOrden,idProveedor,idSucursal,fechaEntrega,estatus,metodoSurtido,comentarios,maquina,referenciaOrden,solicitante,usuarioSurtido,fechaSurtido,usuarioCancelacion,fechaCancelacion,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,vale,idSolicitaOrden) values (@idOrden,@consecutivo,@tipoOrden,@idProveedor,@idSucursal,@fechaEntrega,@estatus,@metodoSurtido,@comentarios,@maquina,@referenciaOrden,@solicitante,@usuarioSurtido,@fechaSurtido,@usuarioCancelacion,@fechaCancelacion,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion,@vale,@idSolicitaOrden)", Tablas.ORDEN));
            // Sets the cancellation fields and the new estatus in one statement; the caller
            // decides through orden.estatus whether the order is cancelled or discontinued.
            updateCancelarDescontinuarOrden = new StringBuilder(string.Format("update {0} set motivoCancelacion=@motivoCancelacion, usuarioCancelacion=@usuarioCancelacion, fechaCancelacion=@fechaCancelacion, estatus=@estatus where idOrden=@idOrden", Tablas.ORDEN));
            updateSurtirOrden = new StringBuilder(string.Format("update {0} set fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion,usuarioSurtido=@usuarioSurtido,fechaSurtido=@fechaSurtido,estatus=@estatus, metodoSurtido=@metodoSurtido, referenciaOrden=@referenciaOrden where idOrden=@idOrden", Tablas.ORDEN));
            // The database function obtenerSecuencia supplies consecutivo for the given folio and
            // branch. idOrden is CODIGO_MODELO followed by the first 16 characters of the current
            // time formatted as year, month, day, hour, minute and second (14 digits) plus the
            // first 2 digits of the microseconds. guardar parses the result with long.Parse, so
            // the whole string must be digits and fit in a long.
            selectSecuenciaIdentificador = new StringBuilder("select obtenerSecuencia(@idFolio,@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idOrden");
        }

        /// <summary>
        /// Returns an OrdenDTO whose idOrden and consecutivo stay 0 when the sequence query yields
        /// no row or the header insert affects no rows. Otherwise it returns the ids the order was
        /// saved with. On success it also writes the generated ids back into orden.
        /// </summary>
        public OrdenDTO guardar(Orden orden, TipoConexion tipoConexion)
        {
            OrdenDTO ordenDTO = new OrdenDTO { idOrden = 0, consecutivo = 0 };

            insertProductoOrden = new StringBuilder(string.Format("insert into {0} (idOrden,idProducto,cantidadSolicitada,cantidadSurtida,precioCompraActual,precioCompraOrden,idSucursal,estatusProducto,productoReferencia,descripcion) values ", Tablas.PRODUCTO_ORDEN));
            parameters = new List<MySqlParameter>();

            // The ids are generated only for an unsaved order (idOrden 0) on the principal
            // connection. In any other case the idOrden and consecutivo already in orden are
            // inserted unchanged.
            if (orden.idOrden == 0 && tipoConexion == TipoConexion.Principal)
            {
                #region Obtener consecutivo
                // Each order type takes its consecutivo from its own folio; any type not listed in
                // the chain below, Compra among them, uses the default folio.
                int idFolio = 18;
                if (orden.tipoOrden == TipoOrden.Devolucion)
                    idFolio = 19;
                else if (orden.tipoOrden == TipoOrden.Domicilio)
                    idFolio = 35;
                else if (orden.tipoOrden == TipoOrden.Solicitud)
                    idFolio = 40;
                else if (orden.tipoOrden == TipoOrden.Ajuste)
                    idFolio = 43;
                parameters.Add(new MySqlParameter("@idFolio", idFolio));
                // The sequence branch comes from the logged-in user's current branch in the cache,
                // not from orden.sucursal.
                parameters.Add(new MySqlParameter("@idSucursal", Common.Cache.UsuarioLoginCache.sucursalActual.idSucursal));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", orden.CODIGO_MODELO));

                DataTable dtUltimoIdentificador = new DataTable();
                dtUltimoIdentificador = ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), tipoConexion);

                // Nothing has been inserted at this point, so returning the zeroed DTO leaves the
                // database untouched.
                if ((dtUltimoIdentificador == null || dtUltimoIdentificador.Rows.Count == 0))
                {
                    return ordenDTO;
                }

                DataRow dataRow = dtUltimoIdentificador.Rows[0];
                orden.idOrden = long.Parse(dataRow["idOrden"].ToString());
                orden.consecutivo = int.Parse(dataRow["consecutivo"].ToString());
                #endregion
            }

            // Clearing is required: the sequence parameters would otherwise be sent with the
            // insert, and @idSucursal is added again below with the order's own branch.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idOrden", orden.idOrden));
            parameters.Add(new MySqlParameter("@consecutivo", orden.consecutivo));
            parameters.Add(new MySqlParameter("@tipoOrden", orden.tipoOrden));
            // The idProveedor column holds two kinds of value. For Compra and Solicitud it is the
            // supplier id, so orden.proveedor must be set. For every other type it is the
            // destination branch id, so sucursalDestino must be set. buscar reverses this mapping.
            parameters.Add(new MySqlParameter("@idProveedor", (orden.tipoOrden == TipoOrden.Compra || orden.tipoOrden == TipoOrden.Solicitud ? orden.proveedor.idProveedor : orden.sucursalDestino.idSucursal)));
            parameters.Add(new MySqlParameter("@idSucursal", orden.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@fechaEntrega", orden.fechaEntrega));
            parameters.Add(new MySqlParameter("@estatus", orden.estatus));
            parameters.Add(new MySqlParameter("@metodoSurtido", orden.metodoSurtido));
            parameters.Add(new MySqlParameter("@comentarios", orden.comentarios));
            parameters.Add(new MySqlParameter("@maquina", orden.maquina));
            parameters.Add(new MySqlParameter("@referenciaOrden", orden.referenciaOrden));
            parameters.Add(new MySqlParameter("@solicitante", orden.solicitante));
            parameters.Add(new MySqlParameter("@usuarioSurtido", orden.usuarioSurtido));
            parameters.Add(new MySqlParameter("@fechaSurtido", orden.fechaSurtido));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", orden.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", orden.fechaCancelacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", orden.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", orden.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", orden.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", orden.usuarioModificacion));
            parameters.Add(new MySqlParameter("@vale", orden.vale));
            // Orders that are not Compra, or have no solicitaOrden, store -1. This is the same id
            // as the "Seleccione..." entry that listaOrdenSolicita places first.
            int idSolicitaOrden = -1;
            if (orden.tipoOrden == TipoOrden.Compra && orden.solicitaOrden != null)
                idSolicitaOrden = orden.solicitaOrden.idSolicitaOrden;
            parameters.Add(new MySqlParameter("@idSolicitaOrden", idSolicitaOrden));

            int filasAfectadas = ExecuteNonQuery(insertOrden.ToString(), tipoConexion);

            // Product lines are written only after the header insert has affected at least one
            // row.
            if (filasAfectadas > 0)
            {
                // Every tuple reuses this single @idOrden; the other parameter names get the
                // product index as a suffix so they stay unique within the one statement.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idOrden", orden.idOrden));
                List<string> productos = new List<string>();
                int indiceProducto = 0;
                // Builds one VALUES tuple per product. With two products the statement ends
                // "(@idOrden,@idProducto0,...,@descripcion0),(@idOrden,@idProducto1,...,@descripcion1);".
                foreach (ProductoOrden producto in orden.productosOrden)
                {
                    productos.Add(string.Format("(@idOrden,@idProducto{0},@cantidadSolicitada{0},@cantidadSurtida{0},@precioCompraActual{0},@precioCompraOrden{0},@idSucursal{0},@estatusProducto{0},@productoReferencia{0},@descripcion{0})", indiceProducto));
                    parameters.Add(new MySqlParameter("@idProducto" + indiceProducto, producto.idProducto));
                    parameters.Add(new MySqlParameter("@cantidadSolicitada" + indiceProducto, producto.cantidadSolicitada));
                    parameters.Add(new MySqlParameter("@cantidadSurtida" + indiceProducto, producto.cantidadSurtida));
                    parameters.Add(new MySqlParameter("@precioCompraActual" + indiceProducto, producto.precioCompraActual));
                    parameters.Add(new MySqlParameter("@precioCompraOrden" + indiceProducto, producto.precioCompraOrden));
                    parameters.Add(new MySqlParameter("@idSucursal" + indiceProducto, producto.idSucursal));
                    // The enum is cast to int so the status is stored as its numeric value; buscar
                    // casts it back.
                    parameters.Add(new MySqlParameter("@estatusProducto" + indiceProducto, (int)producto.estatusProducto));
                    parameters.Add(new MySqlParameter("@productoReferencia" + indiceProducto, producto.productoReferencia));
                    // A null alternative description is stored as an empty string. Note that the
                    // column is filled from descripcionAlternativa, while buscar reads it back
                    // into descripcion.
                    parameters.Add(new MySqlParameter("@descripcion" + indiceProducto, producto.descripcionAlternativa ?? string.Empty));
                    indiceProducto++;
                }
                insertProductoOrden.Append(string.Join(",", productos));
                insertProductoOrden.Append(";");

                filasAfectadas = ExecuteNonQuery(insertProductoOrden.ToString(), tipoConexion);

                // The DTO takes the ids once the header exists; the row count of the product
                // insert is not checked.
                ordenDTO.idOrden = orden.idOrden;
                ordenDTO.consecutivo = orden.consecutivo;
            }
            return ordenDTO;
        }

        /// <summary>
        /// Looks up the order by branch, consecutivo and type and returns null when no header row
        /// matches. Product lines are then loaded by idOrden with a query chosen by tipoOrden. If
        /// that query returns no rows, productosOrden is left unset.
        /// </summary>
        public Orden buscar(OrdenDTO ordenDTO, TipoConexion tipoConexion)
        {
            Orden orden = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", ordenDTO.idSucursal));
            parameters.Add(new MySqlParameter("@consecutivo", ordenDTO.consecutivo));
            parameters.Add(new MySqlParameter("@tipoOrden", ordenDTO.tipoOrden));

            DataTable dtOrden = ExecuteReaderParameters(new ConsultaOrden().buscarOrden().ToString(), tipoConexion);

            if (dtOrden != null && dtOrden.Rows.Count > 0)
            {
                orden = new Orden();
                DataRow drOrden = dtOrden.Rows[0];

                orden.idOrden = long.Parse(drOrden["idOrden"].ToString());
                orden.consecutivo = int.Parse(drOrden["consecutivo"].ToString());
                orden.tipoOrden = (TipoOrden)int.Parse(drOrden["tipoOrden"].ToString());
                // Reverses guardar's mapping: the same idProveedor column becomes a Proveedor for
                // Compra and Solicitud and a destination Sucursal otherwise.
                if (orden.tipoOrden == TipoOrden.Compra || orden.tipoOrden == TipoOrden.Solicitud)
                    orden.proveedor = new Proveedor { idProveedor = long.Parse(drOrden["idProveedor"].ToString()) };
                else
                    orden.sucursalDestino = new Sucursal { idSucursal = long.Parse(drOrden["idProveedor"].ToString()) };
                orden.sucursal = new Sucursal { idSucursal = long.Parse(drOrden["idSucursal"].ToString()) };
                // The dates are converted from the column's text form, so their parsing depends on
                // how the value prints under the current culture.
                orden.fechaEntrega = Convert.ToDateTime(drOrden["fechaEntrega"].ToString());
                orden.estatus = (EstatusOrden)int.Parse(drOrden["estatus"].ToString());
                orden.metodoSurtido = (MetodoSurtido)int.Parse(drOrden["metodoSurtido"].ToString());
                orden.comentarios = drOrden["comentarios"].ToString();
                orden.maquina = drOrden["maquina"].ToString();
                orden.referenciaOrden = drOrden["referenciaOrden"].ToString();
                orden.solicitante = drOrden["solicitante"].ToString();
                orden.usuarioSurtido = drOrden["usuarioSurtido"].ToString();
                orden.fechaSurtido = Convert.ToDateTime(drOrden["fechaSurtido"].ToString());
                orden.motivoCancelacion = drOrden["motivoCancelacion"].ToString();
                orden.usuarioCancelacion = drOrden["usuarioCancelacion"].ToString();
                orden.fechaCancelacion = Convert.ToDateTime(drOrden["fechaCancelacion"].ToString());
                orden.usuarioCreacion = drOrden["usuarioCreacion"].ToString();
                orden.fechaCreacion = Convert.ToDateTime(drOrden["fechaCreacion"].ToString());
                orden.fechaModificacion = Convert.ToDateTime(drOrden["fechaModificacion"].ToString());
                orden.usuarioModificacion = drOrden["usuarioModificacion"].ToString();
                orden.vale = drOrden["vale"].ToString();
                // Always creates a SolicitaOrden, holding -1 for orders stored without a
                // requester.
                orden.solicitaOrden = new SolicitaOrden { idSolicitaOrden = int.Parse(drOrden["idSolicitaOrden"].ToString()) };

                parameters.Clear();
                parameters.Add(new MySqlParameter("@idOrden", orden.idOrden));

                DataTable dtProductosOrden = ExecuteReaderParameters(new ConsultaOrden().buscarProductosOrden(orden.tipoOrden).ToString(), tipoConexion);

                if (dtProductosOrden.Rows.Count > 0)
                {
                    // Groups lines into pages of 12 even though registros is 13. The page advances
                    // when the counter reaches 13 before a row is added, and the counter is reset
                    // to 1 and then incremented to 2. Rows 1–12 get page 1, row 13 starts page 2,
                    // and row 25 starts page 3. indice gives each line its 1-based position in
                    // contador.
                    int registros = 13;
                    int pagina = 1;
                    int contadorResgistros = 1;
                    int indice = 0;
                    List<ProductoOrden> productos = new List<ProductoOrden>();

                    foreach (DataRow drProductosOrden in dtProductosOrden.Rows)
                    {
                        indice++;
                        if ((registros - contadorResgistros) == 0)
                        {
                            contadorResgistros = 1;
                            pagina++;
                        }
                        productos.Add(new ProductoOrden
                        {
                            idProductoOrden = int.Parse(drProductosOrden["idProductoOrden"].ToString()),
                            idOrden = long.Parse(drProductosOrden["idOrden"].ToString()),
                            idProducto = long.Parse(drProductosOrden["idProducto"].ToString()),
                            cantidadSolicitada = double.Parse(drProductosOrden["cantidadSolicitada"].ToString()),
                            cantidadSurtida = double.Parse(drProductosOrden["cantidadSurtida"].ToString()),
                            precioCompraActual = double.Parse(drProductosOrden["precioCompraActual"].ToString()),
                            precioCompraOrden = double.Parse(drProductosOrden["precioCompraOrden"].ToString()),
                            idSucursal = long.Parse(drProductosOrden["idSucursal"].ToString()),
                            descripcion = drProductosOrden["descripcion"].ToString(),
                            codigoInterno = drProductosOrden["codigoInterno"].ToString(),
                            productoReferencia = long.Parse(drProductosOrden["productoReferencia"].ToString()),
                            agrupadorPagina = pagina,
                            estatusProducto = (EstatusProductoOrden)int.Parse(drProductosOrden["estatusProducto"].ToString()),
                            cantidadVenta = double.Parse(drProductosOrden["cantidadVenta"].ToString()),
                            contador = indice,
                            precioVenta = double.Parse(drProductosOrden["precioVenta"].ToString()),
                            peso = double.Parse(drProductosOrden["peso"].ToString())
                        });
                        contadorResgistros++;
                    }
                    orden.productosOrden = productos;
                }
            }
            return orden;
        }

        /// <summary>
        /// Always runs on the principal connection. It returns orden.idOrden whether or not any row
        /// was updated, unlike surtirOrden, which returns 0 when nothing changed.
        /// </summary>
        public long cancelarDescontinuar(Orden orden)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@motivoCancelacion", orden.motivoCancelacion));
            parameters.Add(new MySqlParameter("@usuarioCancelacion", orden.usuarioCancelacion));
            parameters.Add(new MySqlParameter("@fechaCancelacion", orden.fechaCancelacion));
            parameters.Add(new MySqlParameter("@estatus", orden.estatus));
            parameters.Add(new MySqlParameter("@idOrden", orden.idOrden));
            ExecuteNonQuery(updateCancelarDescontinuarOrden.ToString(), TipoConexion.Principal);

            return orden.idOrden;
        }

        /// <summary>
        /// Records who filled the order and when, along with the new estatus, metodoSurtido and
        /// referenciaOrden. It returns 0 when no order row matched idOrden and idOrden otherwise.
        /// </summary>
        public long surtirOrden(Orden orden, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idOrden", orden.idOrden));
            parameters.Add(new MySqlParameter("@metodoSurtido", orden.metodoSurtido));
            parameters.Add(new MySqlParameter("@fechaModificacion", orden.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", orden.usuarioModificacion));
            parameters.Add(new MySqlParameter("@usuarioSurtido", orden.usuarioSurtido));
            parameters.Add(new MySqlParameter("@fechaSurtido", orden.fechaSurtido));
            parameters.Add(new MySqlParameter("@estatus", orden.estatus));
            parameters.Add(new MySqlParameter("@referenciaOrden", orden.referenciaOrden));
            int filasAfectadas = ExecuteNonQuery(updateSurtirOrden.ToString(), tipoConexion);

            if (filasAfectadas == 0)
                return 0;
            return orden.idOrden;
        }

        /// <summary>
        /// Sends one semicolon-joined batch with an UPDATE per filled product, keyed by
        /// idProductoOrden, so the lines must carry the ids loaded from the database, as buscar
        /// provides. It returns 0 when the call reports no affected rows and orden.idOrden
        /// otherwise.
        /// </summary>
        public long surtirProductosOrden(Orden orden, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            List<string> surtir = new List<string>();
            int indiceProducto = 0;
            foreach (ProductoOrden productoOrden in orden.productosSurtidosOrden)
            {
                // A line is Completo when the filled quantity reaches or exceeds the requested
                // one, and Sustituido when it falls short. For example, 10 requested and 7 filled
                // gives Sustituido, while 10 and 10, or 10 and 12, give Completo.
                EstatusProductoOrden estatusProductoOrden = EstatusProductoOrden.Completo;
                if (productoOrden.cantidadSolicitada > productoOrden.cantidadSurtida)
                    estatusProductoOrden = EstatusProductoOrden.Sustituido;
                surtir.Add(string.Format("update {0} set cantidadSurtida=@cantidadSurtida{1}, estatusProducto=@estatusProducto{1}, precioCompraOrden=@precioCompraOrden{1} where idProductoOrden=@idProductoOrden{1}",
                    Tablas.PRODUCTO_ORDEN,
                    indiceProducto));
                parameters.Add(new MySqlParameter("@cantidadSurtida" + indiceProducto, productoOrden.cantidadSurtida));
                parameters.Add(new MySqlParameter("@estatusProducto" + indiceProducto, (int)estatusProductoOrden));
                parameters.Add(new MySqlParameter("@precioCompraOrden" + indiceProducto, productoOrden.precioCompraOrden));
                parameters.Add(new MySqlParameter("@idProductoOrden" + indiceProducto, productoOrden.idProductoOrden));
                indiceProducto++;
            }
            // The statements share one parameter list, and the index suffixes keep each
            // statement's names distinct, for example @cantidadSurtida0 and @cantidadSurtida1.
            string comandoSurtir = string.Join(";", surtir);
            int filasAfectadas = ExecuteNonQuery(comandoSurtir, tipoConexion);
            if (filasAfectadas == 0)
                return 0;
            return orden.idOrden;
        }

        /// <summary>
        /// Passes the order's id and type to the ConsultaOrden statement and returns the affected
        /// row count unchanged.
        /// </summary>
        public int quitarSurtido(Orden orden, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idOrden", orden.idOrden));
            parameters.Add(new MySqlParameter("@tipoOrden", orden.tipoOrden));

            return ExecuteNonQuery(new ConsultaOrden().quitarSurtido().ToString(), tipoConexion);
        }

        /// <summary>
        /// Changes the negotiated purchase price of one product within one order, identified by the
        /// idOrden and idProducto pair, and returns the affected row count.
        /// </summary>
        public int actualizarPrecioNegociado(long idOrden, long idProducto, double precioCompraOrden, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idOrden", idOrden));
            parameters.Add(new MySqlParameter("@idProducto", idProducto));
            parameters.Add(new MySqlParameter("@precioCompraOrden", precioCompraOrden));
            return ExecuteNonQuery(new ConsultaOrden().actualizarPrecioNegociado().ToString(), tipoConexion);
        }

        /// <summary>
        /// Queries the secondary connection and returns true when at least one row matches the
        /// order and branch, and false for a null or empty result.
        /// </summary>
        public bool validarOrdenInternet(long idOrden, long idSucursal)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idOrden", idOrden));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            DataTable dtOrdenValida = ExecuteReaderParameters(new ConsultaOrden().validarOrdenInternet().ToString(), TipoConexion.Secundaria);

            return (dtOrdenValida != null && dtOrdenValida.Rows.Count > 0);
        }

        /// <summary>
        /// Returns null, not an empty list, when the branch has no rows. Otherwise the first
        /// element is a placeholder with id -1 and the text "Seleccione...", followed by one entry
        /// per row. The -1 matches the value guardar stores when there is no requester.
        /// </summary>
        public List<SolicitaOrden> listaOrdenSolicita(long idSucursal)
        {
            List<SolicitaOrden> lstOrdenSolicita = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            DataTable dtOrdenSolicita = ExecuteReaderParameters(new ConsultaOrden().listaOrdenSolicita().ToString(), TipoConexion.Principal);
            if (dtOrdenSolicita != null && dtOrdenSolicita.Rows.Count > 0)
            {
                lstOrdenSolicita = new List<SolicitaOrden>();
                lstOrdenSolicita.Add(new SolicitaOrden { idSolicitaOrden = -1, solicita = "Seleccione..." });
                foreach (DataRow drOrdenSolicita in dtOrdenSolicita.Rows)
                {
                    lstOrdenSolicita.Add(new SolicitaOrden()
                    {
                        idSolicitaOrden = int.Parse(drOrdenSolicita["idSolicitaOrden"].ToString()),
                        solicita = drOrdenSolicita["solicita"].ToString(),
                        idSucursal = long.Parse(drOrdenSolicita["idSucursal"].ToString())
                    });
                }
            }
            return lstOrdenSolicita;
        }

        /// <summary>
        /// None of the generic entity operations are supported; callers must use guardar, buscar
        /// and the specific update methods instead.
        /// </summary>
        public long entityAdd(Orden orden, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(Orden orden, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Orden> entityList()
        {
            throw new NotSupportedException();
        }

    }


}
