/*
 * Reads and writes promotion rows in the MySQL table named by Tablas.PROMOCION and maps each row
 * to a Promocion entity. Every method rebuilds the inherited parameters list and then calls the
 * base class's ExecuteReaderParameters or ExecuteNonQuery, so that list has to be filled right
 * before each statement runs. The insert, update, id-generation and active-count statements are
 * built once in the constructor, and the lookup and listing statements come from
 * ConsultaPromocion. A new promotion gets its consecutive number and identifier from the database
 * before it is inserted. Read methods take the branch name from the Listas branch catalog or from
 * a query column.
 */
#region






using System;

using System.Collections.Generic;

using System.Linq;

using System.Text;

using Common.Catalogs;

using Common.Entities;

using Common.Objetos;

using Common.Querys;

using DataAccess.Contracts;

using MySql.Data.MySqlClient;

using System.Data;

using Common.ValueObjects;

using Common.Utils;

using Common.Cache;



#endregion

namespace DataAccess.Repositories
{
    public class RepositorioPromocion : RepositorioMaestro, IRepositorioPromocion

    {
        /// <summary>
        /// Only entityAdd runs this query. It returns the next consecutive for a branch and a
        /// promotion identifier made of the model code followed by a timestamp.
        /// </summary>
        private StringBuilder selectSecuenciaIdentificador; 
        /// <summary>
        /// Built once with the table name filled in, then reused for every insert.
        /// </summary>
        private StringBuilder insertPromocion;
        /// <summary>
        /// Built once and reused by entityUpdate.
        /// </summary>
        private StringBuilder updatePromocion;
        /// <summary>
        /// Built once and reused by promocionExistente.
        /// </summary>
        private StringBuilder selectPromocionExistente;

        public RepositorioPromocion()
        {
            // The column list and the values list must keep the same 21 names in the same order,
            // and entityAdd binds exactly one parameter for each name.
            insertPromocion = new StringBuilder(string.Format(@"insert into {0} (idPromocion,codigo,consecutivo,descripcion,descripcionLarga,inicioVigencia,finVigencia,estatus,tipoPromocion,productoBase,cantidadProductoBase,productoPromocion,cantidadProductoPromocion,procentajePromocion,sucursalAlta,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion,cantidadBase,sucursalPromocion)" +
                                                        "values (@idPromocion,@codigo,@consecutivo,@descripcion,@descripcionLarga,@inicioVigencia,@finVigencia,@estatus,@tipoPromocion,@productoBase,@cantidadProductoBase,@productoPromocion,@cantidadProductoPromocion,@procentajePromocion,@sucursalAlta,@fechaCreacion,@usuarioCreacion,@fechaModificacion,@usuarioModificacion,@cantidadBase,@sucursalPromocion)", Tablas.PROMOCION));

            // The format '%Y%m%d%H%i%s%f' gives 20 digits: 14 for date and time to the second,
            // then 6 fractional digits. left(...,16) keeps the first two fractional digits, so two
            // ids built from the same model code match only when they fall in the same hundredth
            // of a second. entityAdd parses the result as a long, so CODIGO_MODELO must be numeric
            // and short enough for the whole string to fit.
            selectSecuenciaIdentificador = new StringBuilder("select obtenerSecuencia('26',@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idPromocion");


            // Only status, validity dates, promotion branch and the audit columns change. Code,
            // products, quantities and percentage stay as they were inserted.
            updatePromocion = new StringBuilder(string.Format(@"update {0} set estatus=@estatus,usuarioModificacion=@usuarioModificacion,fechaModificacion=@fechaModificacion,inicioVigencia=@inicioVigencia,finVigencia=@finVigencia,sucursalPromocion=@sucursalPromocion where idPromocion=@idPromocion", Tablas.PROMOCION));

            // Counts rows for the base product with estatus 1 whose inicioVigencia to finVigencia
            // range contains today's date on the database server. BETWEEN includes both ends, so a
            // promotion is still counted on its last day.
            selectPromocionExistente = new StringBuilder(string.Format("select count(consecutivo) as cuantos from {0} where productoBase=@productoBase and estatus=1 and " +

                                                          "DATE_FORMAT(now(),'%Y-%m-%d') between inicioVigencia and finVigencia", Tablas.PROMOCION));
        }

        /// <summary>
        /// Inserts the promotion and returns its consecutivo. It returns 0 when no row is written
        /// or when no sequence could be obtained.
        /// </summary>
        public long entityAdd(Common.Entities.Promocion promocion, TipoConexion tipoConexion)
        {
            long retSql = 0;

            parameters = new List<MySqlParameter>();

            //OBTENER UNA SECUENCIA
            if (promocion.idPromocion == 0 && tipoConexion == TipoConexion.LOCAL)
            {
                // A new sequence is drawn only for a LOCAL connection and a promotion with
                // idPromocion 0. In every other case the id and consecutivo already on the entity
                // are inserted unchanged.
                parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", promocion.CODIGO_MODELO));
                var resp = ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), tipoConexion);

                // When the sequence query gives no row, the method returns 0 and never reaches the
                // insert.
                if (resp == null || resp.Rows.Count == 0)
                    return retSql;

                DataRow dr = resp.Rows[0];
                // The generated values are written back into the passed entity, so the caller can
                // read them after the call.
                promocion.consecutivo = int.Parse(dr["consecutivo"].ToString());
                promocion.idPromocion = long.Parse(dr["idPromocion"].ToString());

            }


            // Clearing drops @idSucursal and @CODIGO_MODELO, so the insert binds only its own 21
            // names.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idPromocion", promocion.idPromocion));
            parameters.Add(new MySqlParameter("@codigo", promocion.codigo));
            parameters.Add(new MySqlParameter("@consecutivo", promocion.consecutivo)); 
            parameters.Add(new MySqlParameter("@descripcion", promocion.descripcion));
            parameters.Add(new MySqlParameter("@descripcionLarga", promocion.descripcionLarga));
            parameters.Add(new MySqlParameter("@inicioVigencia", promocion.inicioVigencia));
            parameters.Add(new MySqlParameter("@finVigencia", promocion.finVigencia));
            parameters.Add(new MySqlParameter("@estatus", promocion.estatus));
            parameters.Add(new MySqlParameter("@tipoPromocion", promocion.tipoPromocion));
            // productoBase, productoPromocion and sucursalAlta must be set, because their ids are
            // read here.
            parameters.Add(new MySqlParameter("@productoBase", promocion.productoBase.idProducto));
            parameters.Add(new MySqlParameter("@cantidadProductoBase", promocion.cantidadProductoBase));
            parameters.Add(new MySqlParameter("@productoPromocion", promocion.productoPromocion.idProducto));
            parameters.Add(new MySqlParameter("@cantidadProductoPromocion", promocion.cantidadProductoPromocion));
            parameters.Add(new MySqlParameter("@procentajePromocion", promocion.procentajePromocion));
            parameters.Add(new MySqlParameter("@sucursalAlta", promocion.sucursalAlta.idSucursal));
            parameters.Add(new MySqlParameter("@fechaCreacion", promocion.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", promocion.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", promocion.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", promocion.usuarioModificacion));
            parameters.Add(new MySqlParameter("@cantidadBase", promocion.cantidadBase));
            parameters.Add(new MySqlParameter("@sucursalPromocion", promocion.sucursalPromocion));

            // The consecutivo returned is the one on the entity, either generated above or
            // supplied by the caller.
            var rows = ExecuteNonQuery(insertPromocion.ToString(), tipoConexion, "");

            if (rows > 0)
                retSql = (long)promocion.consecutivo;

            return retSql;
        }

        /// <summary>
        /// Listing all promotions is not supported; use listaPromociones or buscarPromocionProducto
        /// instead.
        /// </summary>
        public IEnumerable<Promocion> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removing promotions through this repository is not supported.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Updates status, validity and branch for the row with the given idPromocion. It returns
        /// the entity's consecutivo when at least one row changed and 0 otherwise.
        /// </summary>
        public long entityUpdate(Common.Entities.Promocion promocion, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPromocion", promocion.idPromocion));
            parameters.Add(new MySqlParameter("@estatus", promocion.estatus));
            // The audit values come from the local clock and the logged-in user, not from the
            // fechaModificacion and usuarioModificacion fields on the entity.
            parameters.Add(new MySqlParameter("@fechaModificacion", DateTime.Now));
            parameters.Add(new MySqlParameter("@usuarioModificacion", UsuarioLoginCache.username));
            parameters.Add(new MySqlParameter("@inicioVigencia", promocion.inicioVigencia));
            parameters.Add(new MySqlParameter("@finVigencia", promocion.finVigencia));
            parameters.Add(new MySqlParameter("@sucursalPromocion", promocion.sucursalPromocion));

            int respuesta = ExecuteNonQuery(updatePromocion.ToString(), tipoConexion, "");
            
            if(respuesta>0)
            {
                // The entity's consecutivo is returned without being read back, so an entity
                // carrying consecutivo 0 gives 0 even when the update succeeds.
                return (long)promocion.consecutivo;
            }
            return 0;
        }

        /// <summary>
        /// Finds a promotion by its consecutive number and maps only the first row returned. It
        /// returns null when nothing matches.
        /// </summary>
        public Promocion buscarPromocion(int consecutivo, TipoConexion tipoConexion)
        {
            Promocion promocion = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@consecutivo", consecutivo));
            // The @consecutivo parameter must match the name used in the query that
            // ConsultaPromocion builds.
            DataTable respuesta = ExecuteReaderParameters(new ConsultaPromocion().buscarPromocion().ToString(), tipoConexion);
            if (respuesta != null && respuesta.Rows.Count > 0)
            {
                promocion = new Promocion();
                DataRow dr = respuesta.Rows[0];
                promocion.idPromocion = long.Parse(dr["idPromocion"].ToString());
                promocion.codigo = dr["codigo"].ToString();
                promocion.consecutivo = int.Parse(dr["consecutivo"].ToString());
                promocion.descripcion = dr["descripcion"].ToString();
                promocion.descripcionLarga = dr["descripcionLarga"].ToString();
                // Dates pass through their string form and are parsed back by Convert.ToDateTime
                // using the current culture.
                promocion.inicioVigencia = Convert.ToDateTime(dr["inicioVigencia"].ToString());
                promocion.finVigencia = Convert.ToDateTime(dr["finVigencia"].ToString());
                promocion.estatus = (EstatusPromocion)int.Parse(dr["estatus"].ToString());
                promocion.tipoPromocion = (TipoPromocion)int.Parse(dr["tipoPromocion"].ToString());
                // Each product carries only id, internal code and description, taken from joined
                // columns of the query.
                promocion.productoBase = new Producto { idProducto = long.Parse(dr["productoBase"].ToString()), codigoInterno = dr["codigoInternoBase"].ToString(),descripcion =dr["productoBaseDescripcion"].ToString() };
                promocion.cantidadProductoBase = double.Parse(dr["cantidadProductoBase"].ToString());
                promocion.productoPromocion = new Producto { idProducto = long.Parse(dr["productoPromocion"].ToString()), codigoInterno = dr["codigoInternoPromocion"].ToString(), descripcion = dr["productoPromocionDescripcion"].ToString() };
                promocion.cantidadProductoPromocion = double.Parse(dr["cantidadProductoPromocion"].ToString());
                promocion.procentajePromocion = double.Parse(dr["procentajePromocion"].ToString());
                promocion.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                promocion.usuarioCreacion = dr["usuarioCreacion"].ToString();
                promocion.fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString());
                promocion.usuarioModificacion = dr["usuarioModificacion"].ToString();
                promocion.cantidadBase = double.Parse(dr["cantidadBase"].ToString());
                // For example, a range from the 1st to the 31st of a month shows as the two short
                // dates in the current culture, joined by " - ".
                promocion.vigenciaString = promocion.inicioVigencia.ToShortDateString() + " - " + promocion.finVigencia.ToShortDateString();
                promocion.sucursalPromocion = long.Parse(dr["sucursalPromocion"].ToString());
                // The display name comes from the branch catalog entry whose idCatalogoGenerico
                // equals sucursalPromocion.
                promocion.sucursalPromocionStr = Listas.catalogoSucursales(true).Where(x => x.idCatalogoGenerico == promocion.sucursalPromocion).FirstOrDefault().descripcion;
            }

            return promocion;
        }

        /// <summary>
        /// Returns every promotion row for a base product. The list is empty, not null, when there
        /// are none. Products here carry only their ids, and sucursalAlta is left unset.
        /// </summary>
        public IEnumerable<Promocion> buscarPromocionProducto(long productoBase, TipoConexion tipoConexion)
        {
            List<Promocion> lista = new List<Promocion>();
            Promocion promocion = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@productoBase", productoBase));
            DataTable respuesta = ExecuteReaderParameters(new ConsultaPromocion().buscarPromocionProducto().ToString(), tipoConexion);
            if (respuesta != null && respuesta.Rows.Count > 0)
            {
                foreach (DataRow dr in respuesta.Rows)
                {
                    promocion = new Promocion();
                    promocion.idPromocion = long.Parse(dr["idPromocion"].ToString());
                    promocion.codigo = dr["codigo"].ToString();
                    promocion.consecutivo = int.Parse(dr["consecutivo"].ToString());
                    promocion.descripcion = dr["descripcion"].ToString();
                    promocion.descripcionLarga = dr["descripcionLarga"].ToString();
                    promocion.inicioVigencia = Convert.ToDateTime(dr["inicioVigencia"].ToString());
                    promocion.finVigencia = Convert.ToDateTime(dr["finVigencia"].ToString());
                    promocion.estatus = (EstatusPromocion)int.Parse(dr["estatus"].ToString());
                    promocion.tipoPromocion = (TipoPromocion)int.Parse(dr["tipoPromocion"].ToString());
                    promocion.productoBase = new Producto { idProducto = long.Parse(dr["productoBase"].ToString()) };
                    promocion.cantidadProductoBase = double.Parse(dr["cantidadProductoBase"].ToString());
                    promocion.productoPromocion = new Producto { idProducto = long.Parse(dr["productoPromocion"].ToString()) };
                    promocion.cantidadProductoPromocion = double.Parse(dr["cantidadProductoPromocion"].ToString());
                    promocion.procentajePromocion = double.Parse(dr["procentajePromocion"].ToString());
                    promocion.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                    promocion.usuarioCreacion = dr["usuarioCreacion"].ToString();
                    promocion.fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString());
                    promocion.usuarioModificacion = dr["usuarioModificacion"].ToString();
                    promocion.cantidadBase = double.Parse(dr["cantidadBase"].ToString());
                    promocion.vigenciaString = promocion.inicioVigencia.ToShortDateString() + " - " + promocion.finVigencia.ToShortDateString();
                    promocion.sucursalPromocion = long.Parse(dr["sucursalPromocion"].ToString());
                    promocion.sucursalPromocionStr = Listas.catalogoSucursales(true).Where(x => x.idCatalogoGenerico == promocion.sucursalPromocion).FirstOrDefault().descripcion;
                    lista.Add(promocion);
                }
            }

            return lista;
        }


        /// <summary>
        /// Returns how many active promotions valid today exist for the base product, or 0 when the
        /// query gives no row.
        /// </summary>
        public int promocionExistente(long productoBase, TipoConexion tipoConexion)
        {
            int respuesta = 0;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@productoBase", productoBase));
            DataTable dt = ExecuteReaderParameters(selectPromocionExistente.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // The count is read from the "cuantos" alias defined in selectPromocionExistente.
                respuesta = int.Parse(dr["cuantos"].ToString());
            }

            return respuesta;
        }

        /// <summary>
        /// Fetches one promotion by idPromocion with the same mapping as buscarPromocion, and also
        /// sets sucursalAlta. It returns null when nothing matches.
        /// </summary>
        public Promocion promocionPorId(long idPromocion, TipoConexion tipoConexion)
        {
            Promocion promocion = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPromocion", idPromocion));
            DataTable respuesta = ExecuteReaderParameters(new ConsultaPromocion().promocionPorId().ToString(), tipoConexion);
            if (respuesta != null && respuesta.Rows.Count > 0)
            {
                promocion = new Promocion();
                DataRow dr = respuesta.Rows[0];
                promocion.idPromocion = long.Parse(dr["idPromocion"].ToString());
                promocion.codigo = dr["codigo"].ToString();
                promocion.consecutivo = int.Parse(dr["consecutivo"].ToString());
                promocion.descripcion = dr["descripcion"].ToString();
                promocion.descripcionLarga = dr["descripcionLarga"].ToString();
                promocion.inicioVigencia = Convert.ToDateTime(dr["inicioVigencia"].ToString());
                promocion.finVigencia = Convert.ToDateTime(dr["finVigencia"].ToString());
                promocion.estatus = (EstatusPromocion)int.Parse(dr["estatus"].ToString());
                promocion.tipoPromocion = (TipoPromocion)int.Parse(dr["tipoPromocion"].ToString());
                promocion.productoBase = new Producto { idProducto = long.Parse(dr["productoBase"].ToString()), codigoInterno = dr["codigoInternoBase"].ToString(), descripcion = dr["productoBaseDescripcion"].ToString() };
                promocion.cantidadProductoBase = double.Parse(dr["cantidadProductoBase"].ToString());
                promocion.productoPromocion = new Producto { idProducto = long.Parse(dr["productoPromocion"].ToString()), codigoInterno = dr["codigoInternoPromocion"].ToString(), descripcion = dr["productoPromocionDescripcion"].ToString() };
                promocion.cantidadProductoPromocion = double.Parse(dr["cantidadProductoPromocion"].ToString());
                promocion.procentajePromocion = double.Parse(dr["procentajePromocion"].ToString());
                promocion.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                promocion.usuarioCreacion = dr["usuarioCreacion"].ToString();
                promocion.fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString());
                promocion.usuarioModificacion = dr["usuarioModificacion"].ToString();
                // Only the branch id is filled in; no other branch data is loaded.
                promocion.sucursalAlta = new Sucursal { idSucursal = long.Parse(dr["sucursalAlta"].ToString()) };
                promocion.cantidadBase = double.Parse(dr["cantidadBase"].ToString());
                promocion.vigenciaString = promocion.inicioVigencia.ToShortDateString()+" - "+promocion.finVigencia.ToShortDateString();
                promocion.sucursalPromocion = long.Parse(dr["sucursalPromocion"].ToString());
                promocion.sucursalPromocionStr = Listas.catalogoSucursales(true).Where(x => x.idCatalogoGenerico == promocion.sucursalPromocion).FirstOrDefault().descripcion;

            }

            return promocion;
        }

        /// <summary>
        /// Lists promotions filtered by the report's promotion status and product line. It returns
        /// null rather than an empty list when the query gives no rows.
        /// </summary>
        public IEnumerable<Promocion> listaPromociones(ReporteDTO reporteDTO, TipoConexion tipoConexion)
        {
            List<Promocion> lista = null;
        
            // The parameter list is left empty, because ConsultaPromocion writes the status and
            // line values into the query text itself.
            parameters = new List<MySqlParameter>();
            DataTable respuesta = ExecuteReaderParameters(new ConsultaPromocion().listaPromociones(((int)reporteDTO.estatusPromocion), reporteDTO.idLinea).ToString(), tipoConexion);
            if (respuesta != null && respuesta.Rows.Count > 0)
            {
                lista = new List<Promocion>();
                foreach (DataRow dr in respuesta.Rows)
                {
                    Promocion promocion = new Promocion();
                    promocion.idPromocion = long.Parse(dr["idPromocion"].ToString());
                    promocion.codigo = dr["codigo"].ToString();
                    promocion.consecutivo = int.Parse(dr["consecutivo"].ToString());
                    promocion.descripcion = dr["descripcion"].ToString();
                    promocion.descripcionLarga = dr["descripcionLarga"].ToString();
                    // This line converts the raw column value directly, while finVigencia goes
                    // through its string form first.
                    promocion.inicioVigencia = Convert.ToDateTime(dr["inicioVigencia"]);
                    promocion.finVigencia = Convert.ToDateTime(dr["finVigencia"].ToString());
                    promocion.estatus = (EstatusPromocion)int.Parse(dr["estatus"].ToString());
                    promocion.tipoPromocion = (TipoPromocion)int.Parse(dr["tipoPromocion"].ToString());
                    promocion.productoBase = new Producto {idProducto = long.Parse(dr["productoBase"].ToString()), codigoInterno= dr["codigoInternoBase"].ToString(),descripcion = dr["productoBaseDescripcion"].ToString() };
                    // productoBaseStr repeats the base product description as a flat string
                    // alongside the Producto object.
                    promocion.productoBaseStr = dr["productoBaseDescripcion"].ToString();
                    promocion.cantidadProductoBase = double.Parse(dr["cantidadProductoBase"].ToString());
                    promocion.productoPromocion = new Producto { idProducto = long.Parse(dr["productoPromocion"].ToString()), codigoInterno = dr["codigoInternoPromocion"].ToString(), descripcion = dr["productoPromocionDescripcion"].ToString() };
                    promocion.cantidadProductoPromocion = double.Parse(dr["cantidadProductoPromocion"].ToString());
                    promocion.procentajePromocion = double.Parse(dr["procentajePromocion"].ToString());
                    promocion.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                    promocion.usuarioCreacion = dr["usuarioCreacion"].ToString();
                    promocion.fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString());
                    promocion.usuarioModificacion = dr["usuarioModificacion"].ToString();
                    promocion.sucursalAlta = new Sucursal { idSucursal = long.Parse(dr["sucursalAlta"].ToString()) };
                    promocion.cantidadBase = double.Parse(dr["cantidadBase"].ToString());
                    // The range text is built from the row's column values, not from the fields
                    // set above.
                    promocion.vigenciaString = Convert.ToDateTime(dr["inicioVigencia"]).ToShortDateString() + " - " + Convert.ToDateTime(dr["finVigencia"]).ToShortDateString();
                    promocion.sucursalPromocion = long.Parse(dr["sucursalPromocion"].ToString());
                    // Unlike the single-promotion lookups, the branch name here comes from a query
                    // column and not from the Listas catalog.
                    promocion.sucursalPromocionStr = dr["sucursalPromocionStr"].ToString();
                    // Builds one uppercase string from the row's code, base product description,
                    // description and long description.
                    promocion.filtro = string.Format("{0}{1}{2}{3}{4}", dr["codigo"], dr["codigo"], dr["productoBaseDescripcion"], dr["descripcion"], dr["descripcionLarga"]).ToUpper();
                    lista.Add(promocion);
                }
            }

            return lista;
        }

       /// <summary>
       /// Returns the product lines that have promotions, always queried over the LOCAL connection.
       /// It returns null when there are none.
       /// </summary>
       public List<Linea> obtenerLineasPromocion()
        {

            List<Linea> lista = null;

            // This synthetic entry with idLinea 0 is placed first so it can stand for all lines.
            // It is added only when the query returns at least one line.
            Linea linea = new Linea { idLinea = 0, descripcion = "TODAS" };

            DataTable respuesta = ExecuteReaderParameters(new ConsultaPromocion().obtenerLineasPromocion().ToString(), TipoConexion.LOCAL);
            if (respuesta != null && respuesta.Rows.Count > 0)
            {
                lista = new List<Linea>();
                lista.Add(linea);
                foreach (DataRow dr in respuesta.Rows)
                {
                    Linea l = new Linea();
                    l.idLinea = int.Parse(dr["idLinea"].ToString());
                    l.descripcion = dr["descripcion"].ToString();
                    lista.Add(l);
                }
            }

            return lista;
            
        }
    }
}
