/*
 * Reads, inserts and updates production orders in MySQL through the inherited execute helpers,
 * using SQL text built by ConsultaProduccion. Every method fills the inherited parameters list
 * just before running its query, so calls on one instance share that list and must not overlap.
 * Reading an order loads a header row and then its detail lines, each row mapped into entities by
 * parsing column strings. Inserting an order may first draw a new id and a per-branch consecutivo,
 * then writes the header, then the detail lines, and deletes the header again if the detail insert
 * changes no rows.
 */
using Common.Querys;
using Common.ValueObjects;
using DataAccess.Contracts;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using Common.Objetos;
using Common.Utils;
using System;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Repositorio de Produccion
    /// </summary>
    public class RepositorioProduccion : RepositorioMaestro, IRepositorioProduccion
    {
        private System.Text.StringBuilder selectSecuenciaIdentificador;

        /// <summary>
        /// Constructor RepositorioProduccion
        /// </summary>
        public RepositorioProduccion()
        {
            // Only the sequence query is prepared here; all other SQL comes from a new
            // ConsultaProduccion on each call.
            selectSecuenciaIdentificador = new System.Text.StringBuilder("select obtenerSecuencia('38',@idSucursal) as consecutivo ");
        }

        /// <summary>
        /// Buscar una produccion
        /// </summary>
        /// <param name="consecutivo">Consecutivo de la produccion</param>
        /// <param name="tipoConexion">Tipo de concexion a la base de datos</param>
        /// <returns>Devuelve la produccion</returns> 
        public Common.Entities.Produccion buscarProduccion(int consecutivo, TipoConexion tipoConexion)
        {
            // Stays null when the header query returns no row, so callers get null for an unknown
            // consecutivo rather than an exception.
            Common.Entities.Produccion produccion = null;
            // A new list replaces any parameters left over from an earlier call on this instance.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@consecutivo", consecutivo));
            // The false argument selects the header query, filtered by @consecutivo.
            DataTable cursor = ExecuteReaderParameters(new ConsultaProduccion().buscarProduccion(false).ToString(), tipoConexion);
            if (cursor != null && cursor.Rows.Count > 0)
            {
                // Only the first row is read; any further header rows matching the consecutivo are
                // ignored.
                DataRow reader = cursor.Rows[0];
                produccion = new Common.Entities.Produccion
                {
                    idProduccion = long.Parse(reader["idProduccion"].ToString()),
                    solicita = reader["solicita"].ToString(),
                    entrega = reader["entrega"].ToString(),
                    consecutivo = int.Parse(reader["consecutivo"].ToString()),
                    estatus = (EstatusOrden)int.Parse(reader["estatus"].ToString()),
                    comentarios = reader["comentarios"].ToString(),
                    revisa = reader["revisa"].ToString(),
                    usuarioCancelacion = reader["usuarioCancelacion"].ToString(),
                    fechaCancelacion = Convert.ToDateTime(reader["fechaCancelacion"].ToString()),
                    fechaCreacion = Convert.ToDateTime(reader["fechaCreacion"].ToString()),
                    usuarioCreacion = reader["usuarioCreacion"].ToString(),
                    fechaModificacion = Convert.ToDateTime(reader["fechaModificacion"].ToString()),
                    usuarioModificacion = reader["usuarioModificacion"].ToString(),
                    productoBase = new Common.Views.ProductoVenta
                    {
                        idProducto = reader["productoBase"].ToString(),
                        codigoInterno = reader["codigoInterno"].ToString(),
                        descripcion = reader["descripcionProductoBase"].ToString(),
                        cantidad = double.Parse(reader["cantidadProductoBase"].ToString()),
                        cantidadVenta = double.Parse(reader["cantidadVenta"].ToString()),
                        productoReferencia = long.Parse(reader["productoReferencia"].ToString()),
                        esBase = true
                    }
                };
                // @idProduccion is added to the list that still holds @consecutivo, so the detail
                // query receives both parameters.
                parameters.Add(new MySqlParameter("@idProduccion", produccion.idProduccion));
                // The true argument selects the detail-line query for the order just read.
                cursor = ExecuteReaderParameters(new ConsultaProduccion().buscarProduccion(true).ToString(), tipoConexion);
                if (cursor != null && cursor.Rows.Count > 0)
                {
                    // The list is created only when detail rows exist, so an order without lines
                    // keeps productos as it was after the header mapping.
                    produccion.productos = new List<Common.Entities.ProductoProduccion>();
                    foreach (DataRow reader2 in cursor.Rows)
                    {
                        // Each detail row becomes one ProductoProduccion that holds its own
                        // product view plus the requested and produced quantities.
                        produccion.productos.Add(new Common.Entities.ProductoProduccion
                        {
                            idProductoProduccion = int.Parse(reader2["idProductoProduccion"].ToString()),
                            idProduccion = long.Parse(reader2["idProduccion"].ToString()),
                            producto = new Common.Views.ProductoVenta
                            {
                                idProducto = reader2["idProducto"].ToString(),
                                codigoInterno = reader2["codigoInterno"].ToString(),
                                productoReferencia = long.Parse(reader2["productoReferencia"].ToString()),
                                descripcion = reader2["descripcion"].ToString(),
                                cantidadVenta = double.Parse(reader2["cantidadVenta"].ToString())
                            },
                            cantidadSolicitada = double.Parse(reader2["cantidadSolicitada"].ToString()),
                            cantidadProducida = double.Parse(reader2["cantidadProducida"].ToString()),
                            comentarios = reader2["comentarios"].ToString()
                        });
                    }
                }
            }
            // Returns the header with its lines, the header alone, or null.
            return produccion;
        }
        /// <summary>
        /// Agregar una produccion a la base de datos
        /// </summary>
        /// <param name="produccion">Objeto tipo Produccion</param>
        /// <param name="tipoConexion">Tipo de concexion a la base de datos</param>
        /// <returns>Devuelve el id de la produccion</returns>
        public long entityAdd(Common.Entities.Produccion produccion, TipoConexion tipoConexion)
        {
            // Zero is the failure result; it is replaced by the real id only after both the header
            // and detail inserts change rows.
            long idProduccion = 0;
            parameters = new List<MySqlParameter>();
            // The branch id comes from the logged-in user cache and is used only by the sequence
            // query below.
            parameters.Add(new MySqlParameter("@idSucursal", Common.Cache.UsuarioLoginCache.sucursalActual.idSucursal));
            // Only an order without an id gets a new id and a drawn consecutivo; an order that
            // already has an id keeps its own consecutivo.
            if (produccion.idProduccion == 0)
            {
                // The id text from Utils.ObtenerIdEntidad must parse as a long, or long.Parse
                // throws before any database work.
                produccion.idProduccion = long.Parse(Utils.ObtenerIdEntidad("13"));
                DataTable cursor = ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), tipoConexion);
                // If the sequence query gives nothing, the method returns 0, but the produccion
                // object keeps the id assigned just above.
                if (cursor == null || cursor.Rows.Count == 0)
                {
                    return idProduccion;
                }
                DataRow reader = cursor.Rows[0];
                produccion.consecutivo = int.Parse(reader["consecutivo"].ToString());
            }
            // Guards both paths; for example, an order passed with idProduccion 5 and consecutivo
            // 0 skips the sequence and is rejected here with 0.
            if (produccion.consecutivo == 0)
            {
                return idProduccion;
            }            
            // Clearing drops @idSucursal so the insert sees only the header fields added below.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idProduccion", produccion.idProduccion));
            parameters.Add(new MySqlParameter("@solicita", produccion.solicita));
            parameters.Add(new MySqlParameter("@entrega", produccion.entrega));
            parameters.Add(new MySqlParameter("@consecutivo", produccion.consecutivo));
            parameters.Add(new MySqlParameter("@estatus", produccion.estatus));
            parameters.Add(new MySqlParameter("@comentarios", produccion.comentarios));
            // A null cancel user is sent as an empty string; the other text fields go as they are.
            parameters.Add(new MySqlParameter("@usuarioCancelacion", produccion.usuarioCancelacion ?? ""));
            parameters.Add(new MySqlParameter("@fechaCancelacion", produccion.fechaCancelacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", produccion.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", produccion.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", produccion.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", produccion.usuarioModificacion));
            parameters.Add(new MySqlParameter("@revisa", produccion.revisa));
            // Only the base product's id and quantity are stored on the header; productoBase must
            // not be null here.
            parameters.Add(new MySqlParameter("@productoBase", produccion.productoBase.idProducto));
            parameters.Add(new MySqlParameter("@cantidadProductoBase", produccion.productoBase.cantidad));
            // Header insert; if no row is affected, nothing else runs and 0 is returned.
            int filasAfectadas = ExecuteNonQuery(new ConsultaProduccion().entityAdd().ToString(), tipoConexion, "");
            if (filasAfectadas > 0)
            {
                // agregar los productos a producircion
                filasAfectadas = ExecuteNonQuery(new ConsultaProduccion().insertarProductos(produccion.productos).ToString(), tipoConexion, "");
                if (filasAfectadas > 0)
                {
                    idProduccion = produccion.idProduccion;
                }
                else
                {
                    // When the detail insert changes no rows, the delete runs with the
                    // @idProduccion already in the list to remove the header again, and the method
                    // returns 0.
                    ExecuteNonQuery(new ConsultaProduccion().eliminar().ToString(), tipoConexion, "");
                }
            }            
            return idProduccion;
        }
        /// <summary>
        /// Listar 
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public IEnumerable<Common.Entities.Produccion> entityList()
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Eliminar una produccion de la base de datos
        /// </summary>
        /// <param name="id">Id de la Produccion</param>
        /// <param name="tipoConexion">Tipo de concexion a la base de datos</param>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Actualizar un produccion de la base de datos
        /// </summary>
        /// <param name="entity">Objeto de tipo Produccion</param>
        /// <param name="tipoConexion">Tipo de concexion a la base de datos</param>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public long entityUpdate(Common.Entities.Produccion entity, TipoConexion tipoConexion)
        {
            throw new System.NotImplementedException();
        }       
        /// <summary>
        /// Surtir o cancelar una produccion
        /// </summary>
        /// <param name="produccion">Objeto tipo Produccion</param>
        /// <param name="tipoConexion">Tipo de concexion a la base de datos</param>
        /// <returns></returns>
        public Common.Entities.Produccion surtirCancelarProduccion(Common.Entities.Produccion produccion, TipoConexion tipoConexion)
        {
            // Clear reuses the existing list, so this method needs an earlier call on the same
            // instance to have created parameters.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idProduccion", produccion.idProduccion));
            parameters.Add(new MySqlParameter("@estatus", produccion.estatus));
            parameters.Add(new MySqlParameter("@usuarioModificacion", produccion.usuarioModificacion));
            parameters.Add(new MySqlParameter("@revisa", produccion.revisa));
            // The SQL depends on the target status and the product lines, so fulfilling and
            // cancelling run different statements under the same four parameters.
            int filasAfectadas = ExecuteNonQuery(new ConsultaProduccion().surtirCancelarProduccion(produccion.estatus, produccion.productos).ToString(), tipoConexion, "");
            if (filasAfectadas > 0)
            {
                // The same object comes back unchanged on success; null means no row was affected.
                return produccion;
            }
            return null;
        }

        /// <summary>
        /// Obtener una lista con la informaci?n de la produccion
        /// </summary>
        /// <param name="fechaInicio"></param>
        /// <param name="fechaFin"></param>
        /// <param name="tipoConexion"></param>
        /// <returns></returns>
        public List<ProduccionReporte> reporte(DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion)
        {
            // Null, not an empty list, is returned when the range has no rows.
            List<ProduccionReporte> lista = null;
            parameters = new List<MySqlParameter>();
            // Only the date part is sent, so any time of day in fechaInicio or fechaFin is dropped
            // before the query compares dates.
            parameters.Add(new MySqlParameter("@fechaInicio", fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", fechaFin.ToString("yyyy-MM-dd")));
            DataTable cursor = ExecuteReaderParameters(new ConsultaProduccion().reporte().ToString(), tipoConexion);
            if(cursor != null && cursor.Rows.Count > 0)
            {
                lista = new List<ProduccionReporte>();
                foreach(DataRow reader in cursor.Rows)
                {
                    // Each result row becomes one report entry, so an order with several lines can
                    // show up once per line.
                    lista.Add(new ProduccionReporte
                    {
                        idProduccion = long.Parse(reader["idProduccion"].ToString()),
                        consecutivo = int.Parse(reader["consecutivo"].ToString()),
                        solicita = reader["solicita"].ToString(),
                        entrega = reader["entrega"].ToString(),
                        codigoInterno = reader["codigoInterno"].ToString(),
                        descripcion = reader["descripcion"].ToString(),
                        revisa = reader["revisa"].ToString(),
                        cantidadSolicitada = double.Parse(reader["cantidadSolicitada"].ToString()),
                        cantidadProducida = double.Parse(reader["cantidadProducida"].ToString()),
                        fechaCreacion = Convert.ToDateTime(reader["fechaCreacion"].ToString()),
                        estatus = (EstatusOrden)int.Parse(reader["estatus"].ToString())
                    });
                }
            }
            return lista;
        }
        /// <summary>
        /// Obtener la informaci?n de la produccion para el reporte
        /// </summary>
        /// <param name="fechaInicio"></param>
        /// <param name="fechaFin"></param>
        /// <returns></returns>
        public DataTable reporte(DateTime fechaInicio, DateTime fechaFin)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@fechaInicio", fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", fechaFin.ToString("yyyy-MM-dd")));
            // This overload always uses the Escritura connection and returns the table as the
            // query gives it, without the null or empty checks that the typed overload makes.
            DataTable cursor = ExecuteReaderParameters(new ConsultaProduccion().reporte().ToString(), TipoConexion.Escritura);
            return cursor;
        }
    }
}
