/*
 * Stores and reads damaged-material records, each a header row plus product lines, in MySQL. Every
 * method fills the inherited `parameters` list and then calls ExecuteReaderParameters or
 * ExecuteNonQuery, which take no parameter argument, so the list must hold exactly the values for
 * the next query at the moment it runs. guardar asks the database for a consecutive number and a
 * generated id, inserts the header, then inserts all lines in one multi-row statement. buscar
 * reverses that path by reading the header by consecutive and branch, then its lines joined with
 * product data. The remaining methods change status, list records by date range and look one up by
 * its origin id.
 */
using Common;
using Common.Cache;
using Common.Catalogs;
using Common.Entities;
using Common.Objetos;
using Common.Querys;
using Common.ValueObjects;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioMaterialDaniado : RepositorioMaestro, Contracts.IRepositorioMaterialDaniado
    {
        /// <summary>
        /// Returns the next consecutive and a new record id in one round trip; built once in the
        /// constructor.
        /// </summary>
        private StringBuilder selectSecuenciaIdentificador;
        /// <summary>
        /// insertMaterial is fixed text, while insertProductoMaterial is rebuilt on every guardar
        /// call because rows are appended to it.
        /// </summary>
        private StringBuilder insertMaterial, insertProductoMaterial;
        private StringBuilder selectMaterialDaniado, selectMaterialDaniadoValidacion;
        private StringBuilder selectProductosMaterial;
        private StringBuilder updateCancelarMaterial;

        /// <summary>
        /// All fixed SQL is built here with table names from Tablas, so each query's text is the
        /// same for the life of the instance.
        /// </summary>
        public RepositorioMaterialDaniado()
        {
            insertMaterial = new StringBuilder(string.Format("insert into {0} " +
               "(idMaterialDaniado,consecutivo,origen,idOrigen,consecutivoOrigen,fechaOrigen,idSucursalOrigen,idChofer,estatus,comentarios,idSucursal,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,cliente)" +
               "values " +
               "(@idMaterialDaniado,@consecutivo,@origen,@idOrigen,@consecutivoOrigen,@fechaOrigen,@idSucursalOrigen,@idChofer,@estatus,@comentarios,@idSucursal,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion,@cliente)", Tablas.MATERIAL_DANIADO));

            // The id is @CODIGO_MODELO followed by the first 16 characters of an 8-digit date,
            // 6-digit time and 6-digit fraction, which keeps the fraction to two digits
            // (hundredths of a second). guardar parses it as a long, so the prefix plus 16 digits
            // must fit in 19 digits; for example, a two-digit prefix gives 18 digits.
            selectSecuenciaIdentificador = new StringBuilder("select date_format(NOW(),'%y%m%d') as identificador, obtenerSecuencia('24',@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idMaterialDaniado");

            selectMaterialDaniado = new StringBuilder(string.Format("select idMaterialDaniado,consecutivo,origen,idOrigen,consecutivoOrigen,fechaOrigen,idSucursalOrigen,estatus,comentarios,idSucursal,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,idChofer,cliente from {0} where consecutivo=@consecutivo and idSucursal=@idSucursal", Tablas.MATERIAL_DANIADO));

            selectProductosMaterial = new StringBuilder(string.Format("select A.idProductoMaterialDaniado,A.idMaterialDaniado,A.idProducto,A.precio,A.cantidadOrigen,A.cantidadDaniada,A.idSucursal,A.renglon,B.codigoInterno,B.descripcion,B.cantidadVenta,B.productoReferencia from {0} A inner join {1} B on (A.idProducto=B.idProducto) where A.idMaterialDaniado=@idMaterialDaniado",
                    Tablas.PRODUCTO_MATERIAL_DANIADO, Tablas.PRODUCTO));

            updateCancelarMaterial = new StringBuilder(string.Format("update {0} set estatus=@estatus, usuarioModificacion=@usuarioModificacion, fechaModificacion=@fechaModificacion where idMaterialDaniado=@idMaterialDaniado", Tablas.MATERIAL_DANIADO));
            // Only reads consecutivo, which validarExistenciaMaterialDaniado uses to report
            // whether a record already exists for an origin.
            selectMaterialDaniadoValidacion = new StringBuilder(string.Format("select consecutivo from {0} where idOrigen=@idOrigen", Tablas.MATERIAL_DANIADO));

        }

        /// <summary>
        /// Returns the new consecutive on success and 0 otherwise, writing the generated
        /// consecutivo and idMaterialDaniado back into the passed object along the way.
        /// </summary>
        public int guardar(MaterialDaniado materialDaniado, TipoConexion tipoConexion)
        {
            // A fresh builder is needed because the values appended below would otherwise stay in
            // place for the next call.
            insertProductoMaterial = new StringBuilder(string.Format("insert into {0} (idMaterialDaniado,idProducto,precio,cantidadOrigen,cantidadDaniada,idSucursal,renglon) values ", Tablas.PRODUCTO_MATERIAL_DANIADO));

            parameters = new List<MySqlParameter>();
            // The sequence is drawn for the logged-in user's current branch, while the header row
            // below stores materialDaniado.sucursal instead.
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            parameters.Add(new MySqlParameter("@CODIGO_MODELO", materialDaniado.CODIGO_MODELO));

            DataTable resultado = ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), tipoConexion);

            if (resultado != null && resultado.Rows.Count > 0)
            {
                DataRow fila = resultado.Rows[0];

                // Both values come from the sequence query, replacing whatever the caller set.
                materialDaniado.consecutivo = int.Parse(fila["consecutivo"].ToString());
                materialDaniado.idMaterialDaniado = long.Parse(fila["idMaterialDaniado"].ToString());

                // Clears the sequence parameters so that the header insert gets only its own
                // names.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idMaterialDaniado", materialDaniado.idMaterialDaniado));
                parameters.Add(new MySqlParameter("@origen", materialDaniado.origen));
                parameters.Add(new MySqlParameter("@idOrigen", materialDaniado.idOrigen));
                parameters.Add(new MySqlParameter("@consecutivoOrigen", materialDaniado.consecutivoOrigen));
                parameters.Add(new MySqlParameter("@consecutivo", materialDaniado.consecutivo));
                parameters.Add(new MySqlParameter("@fechaOrigen", materialDaniado.fechaOrigen));
                // chofer, sucursalOrigen, sucursal and comentarios must be non-null here, since
                // each is dereferenced.
                parameters.Add(new MySqlParameter("@idChofer", materialDaniado.chofer.idEmpleado));
                parameters.Add(new MySqlParameter("@idSucursalOrigen", materialDaniado.sucursalOrigen.idSucursal));
                parameters.Add(new MySqlParameter("@estatus", materialDaniado.estatus));
                parameters.Add(new MySqlParameter("@comentarios", materialDaniado.comentarios.ToUpper()));
                parameters.Add(new MySqlParameter("@idSucursal", materialDaniado.sucursal.idSucursal));
                parameters.Add(new MySqlParameter("@usuarioCreacion", materialDaniado.usuarioCreacion));
                parameters.Add(new MySqlParameter("@fechaCreacion", materialDaniado.fechaCreacion));
                parameters.Add(new MySqlParameter("@fechaModificacion", materialDaniado.fechaModificacion));
                parameters.Add(new MySqlParameter("@usuarioModificacion", materialDaniado.usuarioModificacion));
                parameters.Add(new MySqlParameter("@cliente", materialDaniado.cliente));

                int respuesta = ExecuteNonQuery(insertMaterial.ToString(), tipoConexion);


                // Lines are inserted only if the header insert reported at least one affected row.
                if (respuesta > 0)
                {
                    List<String> valuesProductoMaterial = new List<String>();

                    // The list is not cleared, so @idMaterialDaniado from the header stays bound
                    // and every line row reuses it. Each line is stamped with the current branch,
                    // not the header's.
                    parameters.Add(new MySqlParameter("@idSucursalActual", UsuarioLoginCache.sucursalActual.idSucursal));

                    int indice = 0;

                    foreach (var element in materialDaniado.productosMaterialDaniado)
                    {
                        // The index makes each placeholder unique. Two lines produce
                        // "(@idMaterialDaniado,@idProducto0,…,@renglon0)" and
                        // "(@idMaterialDaniado,@idProducto1,…,@renglon1)", with matching
                        // parameters added right after.
                        valuesProductoMaterial.Add(string.Format("(@idMaterialDaniado,@idProducto{0},@precio{0},@cantidadOrigen{0},@cantidadDaniada{0},@idSucursalActual,@renglon{0})", indice));

                        parameters.Add(new MySqlParameter("@idProducto" + indice, element.idProducto));
                        parameters.Add(new MySqlParameter("@precio" + indice, element.precio));
                        parameters.Add(new MySqlParameter("@cantidadOrigen" + indice, element.cantidadOrigen));
                        parameters.Add(new MySqlParameter("@cantidadDaniada" + indice, element.cantidadDaniada));
                        parameters.Add(new MySqlParameter("@renglon" + indice, element.renglon));

                        indice++;
                    }

                    
                    // Rows are joined with commas into one INSERT … VALUES statement, so all lines
                    // go in a single call. The list is expected to have at least one line, or
                    // nothing follows VALUES.
                    insertProductoMaterial.Append(String.Join(",", valuesProductoMaterial));
                    insertProductoMaterial.Append(";");

                    respuesta = ExecuteNonQuery(insertProductoMaterial.ToString(), tipoConexion);

                    if (respuesta > 0)
                    {
                        return materialDaniado.consecutivo;
                    }
                }

            }

            // Reached when the sequence query gives no row, the header insert affects nothing or
            // the line insert affects nothing. In the last case the header insert has already run.
            return 0;
        }

        public long entityAdd(MaterialDaniado materialDaniado, TipoConexion tipoConexion)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<MaterialDaniado> entityList()
        {
            throw new NotImplementedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Changes only the status and stamps the modification with the current time and logged-in
        /// user. Other fields of materialDaniado are ignored.
        /// </summary>
        public long entityUpdate(MaterialDaniado materialDaniado, TipoConexion tipoConexion)
        {
            long respuesta = 0;	

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idMaterialDaniado", materialDaniado.idMaterialDaniado));
            parameters.Add(new MySqlParameter("@estatus", materialDaniado.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", DateTime.Now));
            parameters.Add(new MySqlParameter("@usuarioModificacion", UsuarioLoginCache.username));

            // The update matches by idMaterialDaniado, so the object must carry the id that
            // guardar or buscar assigned.
            int filas = ExecuteNonQuery(updateCancelarMaterial.ToString(), tipoConexion);

            if (filas > 0)
            {
                // Returns the consecutivo held by the passed object, not one read back from the
                // table, or 0 when no row matched.
                respuesta = materialDaniado.consecutivo;
            }

            return respuesta;
        }

        /// <summary>
        /// Fills and returns the passed object itself, overwriting its fields. It returns null when
        /// no header matches consecutivo and sucursal.idSucursal.
        /// </summary>
        public MaterialDaniado buscar(MaterialDaniado materialDaniado, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@consecutivo", materialDaniado.consecutivo));
            parameters.Add(new MySqlParameter("@idSucursal", materialDaniado.sucursal.idSucursal));

            DataTable resultado = ExecuteReaderParameters(selectMaterialDaniado.ToString(), tipoConexion);

            if(resultado != null && resultado.Rows.Count > 0)
            {
                DataRow fila = resultado.Rows[0];

                materialDaniado.idMaterialDaniado = long.Parse(fila["idMaterialDaniado"].ToString());
                materialDaniado.consecutivo = int.Parse(fila["consecutivo"].ToString());
                // Stored integers are cast straight to the enums, so an unknown code becomes an
                // undefined enum value rather than an error.
                materialDaniado.origen = (OrigenRequisicion)int.Parse(fila["origen"].ToString());
                materialDaniado.idOrigen = long.Parse(fila["idOrigen"].ToString());
                materialDaniado.consecutivoOrigen = int.Parse(fila["consecutivoOrigen"].ToString());
                materialDaniado.fechaOrigen = Convert.ToDateTime(fila["fechaOrigen"].ToString());
                // Branch and driver come back as objects holding only their ids; names and other
                // details are not loaded.
                materialDaniado.sucursalOrigen = new Sucursal { idSucursal = long.Parse(fila["idSucursalOrigen"].ToString()) };
                materialDaniado.chofer = new Empleado { idEmpleado = long.Parse(fila["idChofer"].ToString())  };
                materialDaniado.estatus = (EstatusMaterialDaniado)int.Parse(fila["estatus"].ToString());
                // Comments are upper-cased on read as well as on write.
                materialDaniado.comentarios = fila["comentarios"].ToString().ToUpper();
                materialDaniado.sucursal = new Sucursal { idSucursal = long.Parse(fila["idSucursal"].ToString()) };
                materialDaniado.usuarioCreacion = fila["usuarioCreacion"].ToString();
                materialDaniado.fechaCreacion = Convert.ToDateTime(fila["fechaCreacion"].ToString());
                materialDaniado.fechaModificacion = Convert.ToDateTime(fila["fechaModificacion"].ToString());
                materialDaniado.usuarioModificacion = fila["usuarioModificacion"].ToString();
                materialDaniado.cliente = fila["cliente"].ToString();

                parameters.Clear();
                parameters.Add(new MySqlParameter("@idMaterialDaniado", materialDaniado.idMaterialDaniado));

                // Lines are fetched with the header's id, and the inner join drops any line whose
                // product row is missing.
                resultado = ExecuteReaderParameters(selectProductosMaterial.ToString(), tipoConexion);

                // A header with no matching lines also leads to the final return null, so a found
                // header with zero lines looks the same as a missing record.
                if(resultado != null && resultado.Rows.Count > 0)
                {
                    List<ProductoMaterialDaniado> productos = new List<ProductoMaterialDaniado>();

                    foreach (DataRow row in resultado.Rows)
                    {
                        productos.Add(new ProductoMaterialDaniado()
                        {
                            idProductoMaterialDaniado = int.Parse(row["idProductoMaterialDaniado"].ToString()),
                            idMaterialDaniado = long.Parse(row["idMaterialDaniado"].ToString()),
                            idProducto = long.Parse(row["idProducto"].ToString()),
                            precio =  double.Parse(row["precio"].ToString()),
                            cantidadOrigen = double.Parse(row["cantidadOrigen"].ToString()),
                            cantidadDaniada = double.Parse(row["cantidadDaniada"].ToString()),
                            idSucursal = long.Parse(row["idSucursal"].ToString()),
                            renglon = int.Parse(row["renglon"].ToString()),
                            codigoInterno = row["codigoInterno"].ToString(),
                            descripcion =  row["descripcion"].ToString(),
                            cantidadVenta = double.Parse(row["cantidadVenta"].ToString()),
                            productoReferencia = long.Parse(row["productoReferencia"].ToString())
                        });
                    }

                    // Replaces any line list the caller had on the object.
                    materialDaniado.productosMaterialDaniado = productos;

                    return materialDaniado;
                }

               

            }

            return null;

        }

        public IEnumerable<CatalogoMaterialDaniado> obtenerMaterialDaniado(DateTime fechaInicio, DateTime fechaFin, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            // Dates are sent as "yyyy-MM-dd" strings, so any time part of the arguments is dropped
            // before the query sees it.
            parameters.Add(new MySqlParameter("@fechaInicio", fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", fechaFin.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));

            var query = new ConsultaRequisicion().obtenerMaterialDaniado();
            DataTable resultado = ExecuteReaderParameters(query.ToString(), tipoConexion);

            List<CatalogoMaterialDaniado> materiales = new List<CatalogoMaterialDaniado>();

            if (resultado != null && resultado.Rows.Count > 0)
            {

                if (resultado.Rows.Count > 0)
                {
                    foreach (DataRow row in resultado.Rows)
                    {
                        // origen and destino are read here as text columns alongside their ids,
                        // unlike the numeric origen stored by guardar.
                        materiales.Add(new CatalogoMaterialDaniado()
                        {
                            idMaterialDaniado = long.Parse(row["idMaterialDaniado"].ToString()),
                            consecutivo = int.Parse(row["consecutivo"].ToString()),
                            idOrigen = long.Parse(row["idOrigen"].ToString()),
                            origen = row["origen"].ToString(),
                            idDestino = long.Parse(row["idDestino"].ToString()),
                            destino = row["destino"].ToString(),
                            estatus = (EstatusMaterialDaniado)int.Parse(row["estatus"].ToString()),
                            fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString())
                        });
                    }

                    return materiales;
                }                

            }

            // An empty result gives null, not an empty list, so callers must check for null.
            return null;
        }

        /// <summary>
        /// Returns the consecutive of the first record whose idOrigen matches, or 0 when none does.
        /// This lets a caller tell whether an origin already has a damaged-material record before
        /// saving another.
        /// </summary>
        public int validarExistenciaMaterialDaniado(long idOrigen, TipoConexion tipoConexion)
        {
            int respuesta = 0;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idOrigen", idOrigen));



            DataTable resultado = ExecuteReaderParameters(selectMaterialDaniadoValidacion.ToString(), tipoConexion);

            if (resultado != null && resultado.Rows.Count > 0)
            {
                DataRow fila = resultado.Rows[0];

                // Only the first row counts; if several records share the origin, the others are
                // ignored, and row order is whatever the database returns.
                respuesta = int.Parse(fila["consecutivo"].ToString());

            }

            return respuesta;
        }

    }
}
