/*
 * Stores and reads requisitions, each a header row plus product lines, in MySQL through helpers
 * inherited from RepositorioMaestro. The SQL text is built in the constructor. Each public method
 * fills the inherited parameters field and then calls ExecuteReaderParameters or ExecuteNonQuery,
 * which never receive a parameter list directly, so the list must be rebuilt or cleared right
 * before each call. guardar first asks the database for a consecutive number and a time-based id,
 * inserts the header, then inserts all product lines in one multi-row statement, and deletes the
 * header again if the lines are not stored. buscar and buscarPorIdOrigen read a header and then
 * its lines with the shared product query, while the update methods change status, print count or
 * driver by idRequisicion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using MySql.Data.MySqlClient;

using Common;
using Common.Catalogs;
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using Common.Querys;
using DataAccess.Contracts;
using Common.Cache;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Repository for requisitions; the members marked EN DESUSO satisfy IRepositorioRequisicion
    /// only by throwing NotSupportedException.
    /// </summary>
    public class RepositorioRequisicion : RepositorioMaestro, IRepositorioRequisicion
    {
        private StringBuilder selectSecuenciaIdentificador;
        private StringBuilder insertRequisicion;
        /// <summary>
        /// Holds only the fixed prefix of the product-line insert; guardar appends the value tuples
        /// to it on each call.
        /// </summary>
        private StringBuilder insertProductoRequisicion;
        private StringBuilder selectRequisicion;
        private StringBuilder selectProductosRequisicion;
        private StringBuilder updateCancelarRequisicion;
        private StringBuilder selectRequisicionPorIdOrigen;
        private StringBuilder updateNumeroImpresion;
        private StringBuilder updateAsignaChofer;

        /// <summary>
        /// Clase RepositorioRequisicion
        /// Clase encargada de generar las operaciones en BD:
        /// INSERT en la tabla Requisicion
        /// UPDATE en Requisicion
        /// SELECT en Requisicion
        /// actualizarNumeroImpresion
        /// </summary>
        public RepositorioRequisicion()
        {
            //INSERT
            insertRequisicion = new StringBuilder(string.Format("insert into {0} (idRequisicion,consecutivo,origen,idOrigen,consecutivoOrigen,fechaOrigen,idSucursalOrigen,idAreaOrigen,idSucursalDestino,idAreaDestino,solicita,fechaRequerida,estatus,comentarios,comentariosEstatus,idSucursal,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion)" +
                                                                                                                              "values (@idRequisicion,@consecutivo,@origen,@idOrigen,@consecutivoOrigen,@fechaOrigen,@idSucursalOrigen,@idAreaOrigen,@idSucursalDestino,@idAreaDestino,@solicita,@fechaRequerida,@estatus,@comentarios,@comentariosEstatus,@idSucursal,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion)",Tablas.REQUISICION));

            //SELECT
            selectSecuenciaIdentificador = new StringBuilder("select date_format(NOW(),'%y%m%d') as identificador, obtenerSecuencia('23',@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idRequisicion");
            // buscar reads only the first row this returns. Unlike selectRequisicionPorIdOrigen,
            // it also brings numeroImpresion, chofer and idCamion.
            selectRequisicion = new StringBuilder(string.Format("select idRequisicion,consecutivo,origen,idOrigen,consecutivoOrigen,fechaOrigen,idSucursalOrigen,idAreaOrigen,idSucursalDestino,idAreaDestino,solicita,fechaRequerida,estatus,comentarios,comentariosEstatus,idSucursal,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,numeroImpresion,chofer,idCamion from {0} where consecutivo=@consecutivo and idSucursal=@idSucursal", Tablas.REQUISICION));
            // Joins each line to the product table to return codigoInterno and descripcion; the
            // inner join leaves out any line whose idProducto has no product row.
            selectProductosRequisicion = new StringBuilder(string.Format("select A.idProductoRequisicion,A.idRequisicion,A.idProducto,A.precio,A.cantidadOrigen,A.cantidadRequisicion,A.idSucursal,A.renglon,B.codigoInterno,B.descripcion from {0} A inner join {1} B on (A.idProducto=B.idProducto) where A.idRequisicion=@idRequisicion", Tablas.PRODUCTO_REQUISICION, Tablas.PRODUCTO));
            // Ordered by idRequisicion descending, so the first row has the highest id for that
            // origin. Because guardar builds ids as a fixed prefix followed by a timestamp, among
            // ids with the same prefix this is the most recently saved. The inner joins leave out
            // a header whose destination area or origin branch has no matching row.
            selectRequisicionPorIdOrigen = new StringBuilder(string.Format("select A.idRequisicion,A.consecutivo,A.origen,A.idOrigen,A.consecutivoOrigen,A.fechaOrigen,A.idSucursalOrigen,A.idAreaOrigen,A.idSucursalDestino,A.idAreaDestino,A.solicita,A.fechaRequerida,A.estatus,A.comentarios,A.comentariosEstatus,A.idSucursal,A.usuarioCreacion,A.fechaCreacion,A.fechaModificacion,A.usuarioModificacion,B.descripcion as areaDestino,C.descripcion as sucursalOrigen from {0} A inner join {1} B on (A.idAreaDestino=B.idArea) inner join {2} C on (A.idSucursalOrigen=C.idSucursal) where idOrigen=@idOrigen order by A.idRequisicion desc", Tablas.REQUISICION,Tablas.AREA,Tablas.SUCURSAL));
            
            //UPDATE
            updateCancelarRequisicion = new StringBuilder(string.Format("update {0} set estatus=@estatus, usuarioModificacion=@usuarioModificacion, fechaModificacion=@fechaModificacion, comentariosEstatus=@comentariosEstatus where idRequisicion=@idRequisicion", Tablas.REQUISICION));
            // Sets only numeroImpresion; the caller computes the new count beforehand.
            updateNumeroImpresion = new StringBuilder(string.Format("update {0} set numeroImpresion=@numeroImpresion where idRequisicion=@idRequisicion", Tablas.REQUISICION));
            // The employee id is bound as @idEmpleado and written into the chofer column.
            updateAsignaChofer = new StringBuilder(string.Format("update {0} set chofer=@idEmpleado, idCamion=@idCamion where idRequisicion=@idRequisicion", Tablas.REQUISICION));
        }

        /// <summary>
        /// [Repositorio] - INSERT requisicion
        /// </summary>
        /// <param name="requisicion"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public int guardar(Requisicion requisicion, TipoConexion tipoConexion)
        {
            // Recreated on every call because the loop below appends one tuple per product;
            // reusing the builder would keep the tuples from earlier saves.
            insertProductoRequisicion = new StringBuilder(string.Format("insert into {0} (idRequisicion,idProducto,precio,cantidadOrigen,cantidadRequisicion,idSucursal,renglon) values ", Tablas.PRODUCTO_REQUISICION));

            //INSERT en cabecero
            parameters = new List<MySqlParameter>();
            // The sequence is requested for the session's current branch, not for
            // requisicion.sucursal, which is the branch the header row stores later; the two can
            // differ.
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            // CODIGO_MODELO becomes the leading part of idRequisicion. It must contain only digits
            // for long.Parse below to succeed, and together with the 16 timestamp digits it must
            // fit in a long.
            parameters.Add(new MySqlParameter("@CODIGO_MODELO", requisicion.CODIGO_MODELO));
            //OBTENER SECUENCIA
            DataTable result = ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), tipoConexion);
            // When the sequence query returns no row, nothing is inserted and the method returns
            // 0.
            if(result != null && result.Rows.Count > 0)
            {
                DataRow f = result.Rows[0];
                // The consecutive and the id are written back onto the caller's object before any
                // insert, so they stay set even when the method later returns 0.
                requisicion.consecutivo = int.Parse(f["consecutivo"].ToString());
                requisicion.idRequisicion = long.Parse(f["idRequisicion"].ToString());

                // The sequence parameters are dropped, but the header parameters added next are
                // not cleared afterwards. The line insert relies on this, because it reuses
                // @idRequisicion from this list.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idRequisicion", requisicion.idRequisicion));
                parameters.Add(new MySqlParameter("@origen", requisicion.origen));
                parameters.Add(new MySqlParameter("@idOrigen", requisicion.idOrigen));
                parameters.Add(new MySqlParameter("@consecutivoOrigen", requisicion.consecutivoOrigen));
                parameters.Add(new MySqlParameter("@consecutivo", requisicion.consecutivo));
                parameters.Add(new MySqlParameter("@fechaOrigen", requisicion.fechaOrigen));
                // sucursalOrigen, areaOrigen, sucursalDestino, areaDestino and sucursal must all
                // be non-null, since their ids are read directly.
                parameters.Add(new MySqlParameter("@idSucursalOrigen", requisicion.sucursalOrigen.idSucursal));
                parameters.Add(new MySqlParameter("@idAreaOrigen", requisicion.areaOrigen.idArea));
                parameters.Add(new MySqlParameter("@idSucursalDestino", requisicion.sucursalDestino.idSucursal));
                parameters.Add(new MySqlParameter("@idAreaDestino", requisicion.areaDestino.idArea));
                // solicita, comentarios and comentariosEstatus are upper-cased before storing, so
                // none of them may be null.
                parameters.Add(new MySqlParameter("@solicita", requisicion.solicita.ToUpper()));
                parameters.Add(new MySqlParameter("@fechaRequerida", requisicion.fechaRequerida));
                parameters.Add(new MySqlParameter("@estatus", requisicion.estatus));
                parameters.Add(new MySqlParameter("@comentarios", requisicion.comentarios.ToUpper()));
                parameters.Add(new MySqlParameter("@comentariosEstatus", requisicion.comentariosEstatus.ToUpper()));
                parameters.Add(new MySqlParameter("@idSucursal", requisicion.sucursal.idSucursal));
                parameters.Add(new MySqlParameter("@usuarioCreacion", requisicion.usuarioCreacion));
                parameters.Add(new MySqlParameter("@fechaCreacion", requisicion.fechaCreacion));
                parameters.Add(new MySqlParameter("@fechaModificacion", requisicion.fechaModificacion));
                parameters.Add(new MySqlParameter("@usuarioModificacion", requisicion.usuarioModificacion));
                // response is the affected-row count; any value above zero means the header was
                // stored.
                int response = ExecuteNonQuery(insertRequisicion.ToString(),tipoConexion,"");
                if (response > 0)
                {
                    //INSERT productos
                    List<string> values = new List<string>();
                    // indice numbers each product's parameter names so they stay unique inside the
                    // single statement.
                    int indice = 0;
                    foreach (ProductoRequisicion item in requisicion.productosRequisicion)
                    {
                        // For indice 1 the tuple is
                        // (@idRequisicion,@idProducto1,@precio1,@cantidadOrigen1,@cantidadRequisicion1,@idSucursalProducto1,@renglon1);
                        // only @idRequisicion is shared by every tuple.
                        values.Add(string.Format("(@idRequisicion,@idProducto{0},@precio{0},@cantidadOrigen{0},@cantidadRequisicion{0},@idSucursalProducto{0},@renglon{0})", indice));
                        parameters.Add(new MySqlParameter("@idProducto" + indice, item.idProducto));
                        parameters.Add(new MySqlParameter("@precio" + indice, item.precio));
                        parameters.Add(new MySqlParameter("@cantidadOrigen" + indice, item.cantidadOrigen));
                        parameters.Add(new MySqlParameter("@cantidadRequisicion" + indice, item.cantidadRequisicion));
                        // Each line gets the session's branch, not a branch taken from the product
                        // item.
                        parameters.Add(new MySqlParameter("@idSucursalProducto" + indice, UsuarioLoginCache.sucursalActual.idSucursal));
                        parameters.Add(new MySqlParameter("@renglon" + indice, item.renglon));
                        indice++;
                    }

                    // With two products the statement becomes the prefix, the tuple for index 0, a
                    // comma, the tuple for index 1 and a closing semicolon.
                    insertProductoRequisicion.Append(string.Join(",", values));
                    insertProductoRequisicion.Append(";");

                    // All lines go in one statement, so response is the total number of rows
                    // inserted, and any positive total counts as success.
                    response = ExecuteNonQuery(insertProductoRequisicion.ToString(), tipoConexion, "");

                    if (response > 0)
                    {
                        // On success callers receive the consecutive, not idRequisicion.
                        return requisicion.consecutivo;
                    }
                    // If no lines were stored, the header is deleted using the @idRequisicion
                    // still in the list, and the method then falls through to return 0.
                    ExecuteNonQuery(string.Format("delete from {0} where idRequisicion=@idRequisicion", Tablas.REQUISICION), tipoConexion, "");
                }
            }
            return 0;
        }

        // EN DESUSO
        public long entityAdd(Requisicion entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        // EN DESUSO
        public IEnumerable<Requisicion> entityList()
        {
            throw new NotSupportedException();
        }

        // EN DESUSO
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Overwrites status and status comment, and stamps the current time and the session user
        /// as the modifier. Returns the caller's consecutivo when a row changed and 0 otherwise, so
        /// a consecutivo of 0 gives the same result as no change.
        /// </summary>
        public long entityUpdate(Requisicion requisicion, TipoConexion tipoConexion)
        {
            long result = 0;
            //UPDATE
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRequisicion", requisicion.idRequisicion));
            parameters.Add(new MySqlParameter("@estatus", requisicion.estatus));
            // The status comment is upper-cased here, so it must be non-null; cancelarRequisicion
            // passes the same field through unchanged.
            parameters.Add(new MySqlParameter("@comentariosEstatus", requisicion.comentariosEstatus.ToUpper()));
            parameters.Add(new MySqlParameter("@fechaModificacion", DateTime.Now));
            parameters.Add(new MySqlParameter("@usuarioModificacion", UsuarioLoginCache.username));
            int reader = ExecuteNonQuery(updateCancelarRequisicion.ToString(), tipoConexion, "");

            if (reader > 0)
            {
                // consecutivo is taken from the caller's object, not from the database, so the
                // caller must have set it beforehand.
                result = requisicion.consecutivo;
            }
            return result;
        }

        /// <summary>
        /// Fills the passed object in place from the header matching consecutivo and
        /// requisicion.sucursal, then attaches its lines. Returns null when no header matches, and
        /// also when the header exists but has no lines.
        /// </summary>
        public Requisicion buscar(Requisicion requisicion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@consecutivo", requisicion.consecutivo));
            parameters.Add(new MySqlParameter("@idSucursal", requisicion.sucursal.idSucursal));
            //OBTENER Requisicion
            DataTable result = ExecuteReaderParameters(selectRequisicion.ToString(), tipoConexion);
            if (result != null && result.Rows.Count > 0)
            {
                // Only the first matching row is used.
                DataRow f = result.Rows[0];                
                requisicion.idRequisicion = long.Parse(f["idRequisicion"].ToString());
                requisicion.consecutivo = int.Parse(f["consecutivo"].ToString());
                // The stored integer is cast to the enum without a range check, so an unknown
                // value still yields an enum value.
                requisicion.origen = (OrigenRequisicion)int.Parse(f["origen"].ToString());
                requisicion.idOrigen = long.Parse(f["idOrigen"].ToString());
                requisicion.consecutivoOrigen = int.Parse(f["consecutivoOrigen"].ToString());
                requisicion.fechaOrigen = Convert.ToDateTime(f["fechaOrigen"].ToString());
                requisicion.sucursalOrigen = new Sucursal() { idSucursal = long.Parse(f["idSucursalOrigen"].ToString()) };
                requisicion.areaOrigen = new Area() { idArea = long.Parse(f["idAreaOrigen"].ToString()) };
                requisicion.sucursalDestino = new Sucursal() { idSucursal = long.Parse(f["idSucursalDestino"].ToString()) };
                requisicion.areaDestino = new Area() { idArea = long.Parse(f["idAreaDestino"].ToString()) };
                requisicion.solicita = f["solicita"].ToString();
                requisicion.fechaRequerida = Convert.ToDateTime(f["fechaRequerida"].ToString());
                requisicion.estatus = (EstatusRequisicion)int.Parse(f["estatus"].ToString());
                // Comments are upper-cased when read as well as when written.
                requisicion.comentarios = f["comentarios"].ToString().ToUpper();
                requisicion.comentariosEstatus = f["comentariosEstatus"].ToString().ToUpper();
                requisicion.sucursal = new Sucursal() { idSucursal = long.Parse(f["idSucursal"].ToString())};
                requisicion.usuarioCreacion = f["usuarioCreacion"].ToString();
                requisicion.fechaCreacion = Convert.ToDateTime(f["fechaCreacion"].ToString());
                requisicion.fechaModificacion = Convert.ToDateTime(f["fechaModificacion"].ToString());
                requisicion.usuarioModificacion = f["usuarioModificacion"].ToString();
                // Each value is converted to text and parsed. A database NULL arrives as DBNull,
                // whose text is empty and which Parse rejects, so numeroImpresion, chofer and
                // idCamion must hold values for this path to complete.
                requisicion.numeroImpresion = int.Parse(f["numeroImpresion"].ToString());
                requisicion.chofer = new Empleado() { idEmpleado = long.Parse(f["chofer"].ToString()) };
                requisicion.camion = new Camion() { idCamion = long.Parse(f["idCamion"].ToString()) };

                // Clearing removes @consecutivo and @idSucursal; the line query needs only
                // @idRequisicion.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idRequisicion", requisicion.idRequisicion));
                result = ExecuteReaderParameters(selectProductosRequisicion.ToString(), tipoConexion);
                if (result != null && result.Rows.Count > 0)
                {
                    var items = new List<ProductoRequisicion>();
                    foreach (DataRow item in result.Rows)
                    {
                        items.Add(new ProductoRequisicion()
                        {
                            idProductoRequisicion = int.Parse(item["idProductoRequisicion"].ToString()),
                            idRequisicion = long.Parse(item["idRequisicion"].ToString()),
                            idProducto = long.Parse(item["idProducto"].ToString()),
                            precio= double.Parse(item["precio"].ToString()),
                            cantidadOrigen = double.Parse(item["cantidadOrigen"].ToString()),
                            cantidadRequisicion = double.Parse(item["cantidadRequisicion"].ToString()),
                            idSucursal = long.Parse(item["idSucursal"].ToString()),
                            renglon = int.Parse(item["renglon"].ToString()),
                            codigoInterno = item["codigoInterno"].ToString(),
                            descripcion = item["descripcion"].ToString()
                        });
                    }
                    requisicion.productosRequisicion = items;
                    return requisicion;
                }
            }
            return null;
        }

        /// <summary>
        /// Lists the session branch's requisitions between two dates, using a statement from
        /// ConsultaRequisicion. Returns null rather than an empty list when there are none.
        /// </summary>
        public IEnumerable<CatalogoRequisicion> obtenerRequisiciones(DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            // Only the date part is sent, formatted as yyyy-MM-dd, so the times of day on
            // fechaInicio and fechaFin have no effect.
            parameters.Add(new MySqlParameter("@fechaInicio", fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", fechaFin.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            // The statement must return the columns read by name below: idRequisicion,
            // consecutivo, idOrigen, origen, idDestino, destino, estatus, comentarios and
            // fechaCreacion.
            DataTable result = ExecuteReaderParameters(new ConsultaRequisicion().obtenerRequisiciones().ToString(), tipoConexion);
            var items = new List<CatalogoRequisicion>();
            if (result != null && result.Rows.Count > 0)
            {
                if (result.Rows.Count > 0)
                {
                    foreach (DataRow item in result.Rows)
                    {
                        items.Add(new CatalogoRequisicion()
                        {
                            idRequisicion = long.Parse(item["idRequisicion"].ToString()),
                            consecutivo = int.Parse(item["consecutivo"].ToString()),
                            idOrigen = long.Parse(item["idOrigen"].ToString()),
                            origen = item["origen"].ToString(),
                            idDestino = long.Parse(item["idDestino"].ToString()),
                            destino = item["destino"].ToString(),
                            estatus = (EstatusRequisicion)int.Parse(item["estatus"].ToString()),
                            comentarios = item["comentarios"].ToString(),
                            fechaCreacion = Convert.ToDateTime(item["fechaCreacion"].ToString())
                        });
                    }
                    return items;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new requisition from the first row for the origin id, which the query's
        /// ordering makes the highest idRequisicion. Returns null only when no header matches. When
        /// the header has no lines, it is still returned and productosRequisicion is left unset.
        /// </summary>
        public Requisicion buscarPorIdOrigen(long idOrigen, TipoConexion tipoConexion)
        {
            Requisicion requisicion = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idOrigen", idOrigen));

            DataTable result = ExecuteReaderParameters(selectRequisicionPorIdOrigen.ToString(), tipoConexion);
            if (result != null && result.Rows.Count > 0)
            {
                requisicion = new Requisicion();
                DataRow f = result.Rows[0];

                requisicion.idRequisicion = long.Parse(f["idRequisicion"].ToString());
                requisicion.consecutivo = int.Parse(f["consecutivo"].ToString());
                requisicion.origen = (OrigenRequisicion)int.Parse(f["origen"].ToString());
                requisicion.idOrigen = long.Parse(f["idOrigen"].ToString());
                requisicion.consecutivoOrigen = int.Parse(f["consecutivoOrigen"].ToString());
                requisicion.fechaOrigen = Convert.ToDateTime(f["fechaOrigen"].ToString());
                // The origin branch and destination area get their descriptions from the joined
                // columns; numeroImpresion, chofer and camion are not read on this path.
                requisicion.sucursalOrigen = new Sucursal() { idSucursal = long.Parse(f["idSucursalOrigen"].ToString()), descripcion = f["sucursalOrigen"].ToString() };
                requisicion.areaOrigen = new Area() { idArea = long.Parse(f["idAreaOrigen"].ToString()) };
                requisicion.sucursalDestino = new Sucursal() { idSucursal = long.Parse(f["idSucursalDestino"].ToString()) };
                requisicion.areaDestino = new Area() { idArea = long.Parse(f["idAreaDestino"].ToString()), descripcion = f["areaDestino"].ToString() };
                requisicion.solicita = f["solicita"].ToString();
                requisicion.fechaRequerida = Convert.ToDateTime(f["fechaRequerida"].ToString());
                requisicion.estatus = (EstatusRequisicion)int.Parse(f["estatus"].ToString());
                requisicion.comentarios = f["comentarios"].ToString().ToUpper();
                requisicion.comentariosEstatus = f["comentariosEstatus"].ToString().ToUpper();
                requisicion.sucursal = new Sucursal() { idSucursal = long.Parse(f["idSucursal"].ToString()) };
                requisicion.usuarioCreacion = f["usuarioCreacion"].ToString();
                requisicion.fechaCreacion = Convert.ToDateTime(f["fechaCreacion"].ToString());
                requisicion.fechaModificacion = Convert.ToDateTime(f["fechaModificacion"].ToString());
                requisicion.usuarioModificacion = f["usuarioModificacion"].ToString();

                // The list is reset so that the line query receives only @idRequisicion.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idRequisicion", requisicion.idRequisicion));
                result = ExecuteReaderParameters(selectProductosRequisicion.ToString(), tipoConexion);
                if (result != null && result.Rows.Count > 0)
                {
                    var items = new List<ProductoRequisicion>();
                    foreach (DataRow item in result.Rows)
                    {
                        items.Add(new ProductoRequisicion()
                        {
                            idProductoRequisicion = int.Parse(item["idProductoRequisicion"].ToString()),
                            idRequisicion = long.Parse(item["idRequisicion"].ToString()),
                            idProducto = long.Parse(item["idProducto"].ToString()),
                            precio = double.Parse(item["precio"].ToString()),
                            cantidadOrigen = double.Parse(item["cantidadOrigen"].ToString()),
                            cantidadRequisicion = double.Parse(item["cantidadRequisicion"].ToString()),
                            idSucursal = long.Parse(item["idSucursal"].ToString()),
                            renglon = int.Parse(item["renglon"].ToString()),
                            codigoInterno = item["codigoInterno"].ToString(),
                            descripcion = item["descripcion"].ToString()
                        });
                    }
                    requisicion.productosRequisicion = items;
                }
            }
            return requisicion;
        }

        /// <summary>
        /// Stores the print count already set on requisicion. Returns its consecutivo when a row
        /// changed and 0 otherwise.
        /// </summary>
        public int actualizarNumeroImpresion(Requisicion requisicion, TipoConexion tipoConexion)
        {
            int result = 0;
            //UPDATE
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRequisicion", requisicion.idRequisicion));
            parameters.Add(new MySqlParameter("@numeroImpresion", requisicion.numeroImpresion));
            int reader = ExecuteNonQuery(updateNumeroImpresion.ToString(), tipoConexion, "");

            if (reader > 0)
            {
                result = requisicion.consecutivo;
            }
            return result;
        }

        /// <summary>
        /// Writes the driver and truck onto the header. chofer and camion must be non-null; the
        /// affected-row count is returned as is.
        /// </summary>
        public int asignarChofer(Requisicion requisicion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", requisicion.chofer.idEmpleado));
            parameters.Add(new MySqlParameter("@idCamion", requisicion.camion.idCamion));
            parameters.Add(new MySqlParameter("@idRequisicion", requisicion.idRequisicion));
            return ExecuteNonQuery(updateAsignaChofer.ToString(), tipoConexion, "");
        }

        public int regresarEstatus(Requisicion requisicion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRequisicion", requisicion.idRequisicion));
            parameters.Add(new MySqlParameter("@consecutivo", requisicion.consecutivo));
            return ExecuteNonQuery(new ConsultaRequisicion().regresarEstatus().ToString(), tipoConexion, "");
        }

        public int cancelarRequisicion(Requisicion requisicion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idRequisicion", requisicion.idRequisicion));
            parameters.Add(new MySqlParameter("@consecutivo", requisicion.consecutivo));
            parameters.Add(new MySqlParameter("@comentariosEstatus", requisicion.comentariosEstatus));
            return ExecuteNonQuery(new ConsultaRequisicion().cancelarRequisicion().ToString(), tipoConexion, "");
        }
    }
}
