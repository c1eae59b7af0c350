/*
 * Reads and writes voucher rows in the VALE table and their product lines in the PRODUCTO_VALE
 * table through MySQL, turning each result row into a Vale object. The SQL text is built once in
 * the constructor, except the product insert, which is rebuilt on every add because it grows as
 * products are appended. Each method refills the inherited parameters list just before calling
 * ExecuteReaderParameters or ExecuteNonQuery, which receive only the SQL text, so the list must
 * hold exactly that query's parameters at that moment. Adding a voucher can first ask the database
 * for a new id and consecutive number, then inserts the header, then inserts all product lines in
 * one multi-row statement. Lookups find a voucher by its consecutive, branch and identifier, by
 * its origin document, by a "identificador-consecutivo" reference, or by id.
 */
using Common.Cache;
using Common.Entities;
using Common.ValueObjects;
using Common.Querys;
using Common.Objetos;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Reads map columns by name and convert them with ToString followed by Parse, so any null
    /// column read this way gives an empty string and a FormatException, except sucursalEstatus in
    /// valePorId. Numbers and dates are parsed with the current culture.
    /// </summary>
    public class RepositorioVale : RepositorioMaestro, IRepositorioVale {

        /// <summary>
        /// Returns one row with two columns: the next consecutive number for the branch from the
        /// database function obtenerSecuencia, and a new idVale.
        /// </summary>
        private StringBuilder selectSecuenciaIdentificador;
        /// <summary>
        /// Lists 20 columns with 20 parameters of the same names; entityAdd must add every one of
        /// them before running it.
        /// </summary>
        private StringBuilder insertVale;
        private StringBuilder selectVale;
        private StringBuilder updateVale;
        /// <summary>
        /// Only checks whether a voucher exists for an origin document; any row whose estatus is 2
        /// or 3 is skipped.
        /// </summary>
        private StringBuilder selectValidarValeExistente;
        private StringBuilder selectValidarValeExistenteOrigen;
        /// <summary>
        /// Matches the identifier and the consecutive joined by a hyphen, so buscarPorReferencia
        /// must receive both parts in that form.
        /// </summary>
        private StringBuilder selectReferencia;
        private StringBuilder selectPorId;
        /// <summary>
        /// Left unset here, because entityAdd builds a new one on each call.
        /// </summary>
        private StringBuilder insertProductoVale;
       
        private StringBuilder selectProductosVale;

        /// <summary>
        /// Table names come from Tablas and are written into the SQL text; values travel only as
        /// parameters.
        /// </summary>
        public RepositorioVale() {
            insertVale = new StringBuilder(string.Format("insert into {0} (idVale,consecutivo,origen,fechaOrigen,idOrigen,consecutivoOrigen,montoVale,concepto,autoriza,estatus,idSucursal,fechaCreacion,usuarioCreacion,maquinaCreacion,fechaModificacion,usuarioModificacion,maquinaModificacion,comentarioEstatus,identificador,idSucursalOrigen)" +
                "values (@idVale,@consecutivo,@origen,@fechaOrigen,@idOrigen,@consecutivoOrigen,@montoVale,@concepto,@autoriza,@estatus,@idSucursal,@fechaCreacion,@usuarioCreacion,@maquinaCreacion,@fechaModificacion,@usuarioModificacion,@maquinaModificacion,@comentarioEstatus,@identificador,@idSucursalOrigen)", Tablas.VALE));

            // The id is @CODIGO_MODELO followed by the first 16 characters of the current time
            // formatted with a six-digit fraction: 8 date digits, 6 time digits and the first 2
            // fraction digits (hundredths). entityAdd parses it as a long, so the prefix must be
            // numeric and the whole number must stay within the long range.
            selectSecuenciaIdentificador = new StringBuilder("select obtenerSecuencia('25',@idSucursal) as consecutivo, CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idVale");
            // Lookup key for buscar: consecutivo, idSucursal and identificador must all match.
            selectVale = new StringBuilder(string.Format("select idVale,consecutivo,origen,fechaOrigen,idOrigen,consecutivoOrigen,montoVale,concepto,autoriza,estatus,idSucursal,fechaCreacion,usuarioCreacion,maquinaCreacion,fechaModificacion,usuarioModificacion,maquinaModificacion,comentarioEstatus,identificador,idSucursalOrigen from {0} where consecutivo=@consecutivo and idSucursal=@idSucursal and identificador=@identificador ",Tablas.VALE));
            updateVale = new StringBuilder(string.Format("update {0} set estatus=@estatus, usuarioModificacion=@usuarioModificacion, fechaModificacion=@fechaModificacion,maquinaModificacion=@maquinaModificacion,comentarioEstatus=@comentarioEstatus,sucursalEstatus=@sucursalEstatus where idVale=@idVale", Tablas.VALE));
            // Any origen counts here; the next query also filters by origen and returns the full
            // row.
            selectValidarValeExistente = new StringBuilder(string.Format("select idVale from {0} where idOrigen=@idOrigen and estatus not in (2,3)", Tablas.VALE));
            selectValidarValeExistenteOrigen = new StringBuilder(string.Format("select idVale,consecutivo,origen,fechaOrigen,idOrigen,consecutivoOrigen,montoVale,concepto,autoriza,estatus,idSucursal,fechaCreacion,usuarioCreacion,maquinaCreacion,fechaModificacion,usuarioModificacion,maquinaModificacion,comentarioEstatus,identificador,sucursalEstatus,idSucursalOrigen from {0} where idOrigen=@idOrigen and origen=@origen and estatus not in (2,3)", Tablas.VALE));
            selectReferencia = new StringBuilder(string.Format("select idVale,consecutivo,origen,fechaOrigen,idOrigen,consecutivoOrigen,montoVale,concepto,autoriza,estatus,idSucursal,fechaCreacion,usuarioCreacion,maquinaCreacion,fechaModificacion,usuarioModificacion,maquinaModificacion,comentarioEstatus,identificador,idSucursalOrigen from {0} where concat(identificador,'-',consecutivo) = @referencia",Tablas.VALE));
            selectPorId = new StringBuilder(string.Format("select idVale,consecutivo,origen,fechaOrigen,idOrigen,consecutivoOrigen,montoVale,concepto,autoriza,estatus,idSucursal,fechaCreacion,usuarioCreacion,maquinaCreacion,fechaModificacion,usuarioModificacion,maquinaModificacion,comentarioEstatus,identificador,sucursalEstatus,idSucursalOrigen from {0} where idVale=@idVale", Tablas.VALE));

            selectProductosVale = new StringBuilder(string.Format("select idProductoVale,idVale,idProducto,cantidad,precio,importe from {0} where idVale=@idVale",Tablas.PRODUCTO_VALE));
        }

        /// <summary>
        /// Fills the vale passed in, in place, and returns that same object, or null when no row
        /// matches. The three key fields are read from the input, so vale.sucursal must not be
        /// null. Only the first row is used.
        /// </summary>
        public Vale buscar(Vale vale, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@consecutivo", vale.consecutivo));
            parameters.Add(new MySqlParameter("@idSucursal", vale.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@identificador", vale.identificador));

            List<ProductoVale> productosVale = null;

            // Both this query and the products query below reuse the same parameters field, which
            // is cleared between them.
            DataTable table = ExecuteReaderParameters(selectVale.ToString(), tipoConexion);

            if (table != null && table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                vale.idVale = long.Parse(row["idVale"].ToString());
                vale.consecutivo = int.Parse(row["consecutivo"].ToString());
                vale.origen = (OrigenMovimientoFinanciero)int.Parse(row["origen"].ToString());
                vale.fechaOrigen = Convert.ToDateTime(row["fechaOrigen"].ToString());
                vale.idOrigen = long.Parse(row["idOrigen"].ToString());
                vale.consecutivoOrigen = int.Parse(row["consecutivoOrigen"].ToString());
                vale.montoVale = double.Parse(row["montoVale"].ToString());
                vale.concepto = row["concepto"].ToString();
                vale.autoriza = row["autoriza"].ToString();
                vale.estatus = (EstatusMovimientoFinanciero)int.Parse(row["estatus"].ToString());
                // Replaces the input's sucursal with a new object that carries only the id.
                vale.sucursal = new Sucursal { idSucursal = long.Parse(row["idSucursal"].ToString()) };
                vale.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                vale.usuarioCreacion = row["usuarioCreacion"].ToString();
                vale.maquinaCreacion = row["maquinaCreacion"].ToString();
                vale.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                vale.usuarioModificacion = row["usuarioModificacion"].ToString();
                vale.maquinaModificacion = row["maquinaModificacion"].ToString();
                vale.comentarioEstatus = row["comentarioEstatus"].ToString();
                vale.identificador = row["identificador"].ToString();
                vale.idSucursalOrigen = long.Parse(row["idSucursalOrigen"].ToString());

                // recibimos el arreglo de productos del vale
                parameters.Clear();
                // The header row's idVale is the only parameter of the products query; the three
                // lookup parameters are cleared so they are not sent with it.
                parameters.Add(new MySqlParameter("@idVale", vale.idVale));
                // The product SQL comes from ConsultaVale and must return codigoInterno,
                // descripcion, productoReferencia and cantidadVenta, which are read below along
                // with the stored columns.
                table = ExecuteReaderParameters(new ConsultaVale().productosVale().ToString(), tipoConexion);
                if (table != null && table.Rows.Count > 0)
                {
                    // Built only when product rows exist; with none, vale.productosVale keeps
                    // whatever the caller passed in.
                    productosVale = new List<ProductoVale>();
                    foreach (DataRow productoRow in table.Rows)
                    {
                        productosVale.Add(new ProductoVale
                        {
                            idProductoVale = int.Parse(productoRow["idProductoVale"].ToString()),
                            idVale = long.Parse(productoRow["idVale"].ToString()),
                            idProducto = long.Parse(productoRow["idProducto"].ToString()),
                            cantidad = double.Parse(productoRow["cantidad"].ToString()),
                            precio = double.Parse(productoRow["precio"].ToString()),
                            importe = double.Parse(productoRow["importe"].ToString()),
                            codigoInterno = productoRow["codigoInterno"].ToString(),
                            descripcion = productoRow["descripcion"].ToString(),
                            productoReferencia = long.Parse(productoRow["productoReferencia"].ToString()),
                            cantidadVenta = double.Parse(productoRow["cantidadVenta"].ToString())
                        });
                    }
                    vale.productosVale = productosVale;
                }

                // With no product rows the voucher is still returned, so callers must allow for a
                // null or stale product list.
                return vale;
            }
            else
                return null;
        }

        /// <summary>
        /// Inserts the header and then its products. Returns vale.consecutivo once the header
        /// insert affects at least one row, and 0 when the sequence query returns no row or the
        /// header insert affects none. It writes the generated idVale and consecutivo back into the
        /// vale passed in.
        /// </summary>
        public long entityAdd(Vale vale,TipoConexion tipoConexion){

            long result = 0;
            
            // Rebuilt on each call because Append below adds the value tuples to it; a shared
            // builder would keep the previous call's tuples.
            insertProductoVale = new StringBuilder(string.Format("insert into {0} (idVale,idProducto,cantidad,precio,importe) values ", Tablas.PRODUCTO_VALE));

            parameters = new List<MySqlParameter>();

            //este bloque de codigo se utiliza cuando se registra la REMISION, la cual debe de generar un registro como VALE
            if (vale.idVale == 0 && tipoConexion == TipoConexion.Local){
                // A new id and consecutive are generated only when idVale is 0 and the target is
                // the local database. Otherwise the idVale and consecutivo already on the vale are
                // inserted as given, for example when copying an existing voucher to another
                // connection.
                parameters.Add(new MySqlParameter("@idSucursal", vale.sucursal.idSucursal));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", vale.CODIGO_MODELO));
                
                // Primeramente obtenemos el id del vale y el consecutivo correspondiente para registrar el vale
                DataTable tableSecuencial = ExecuteReaderParameters(selectSecuenciaIdentificador.ToString(), tipoConexion);
                // Nothing is inserted if the sequence query gives no row.
                if (tableSecuencial == null || tableSecuencial.Rows.Count == 0){
                    return result;
                }else{
    
                    DataRow rowSecuencia = tableSecuencial.Rows[0];
                    // long.Parse throws when the CODIGO_MODELO prefix is not numeric or makes the
                    // 16-digit id overflow a long.
                    vale.idVale = long.Parse(rowSecuencia["idVale"].ToString());
                    vale.consecutivo = int.Parse(rowSecuencia["consecutivo"].ToString());
                }
            }

            // Drops @idSucursal and @CODIGO_MODELO from the sequence query before the insert
            // parameters are added.
            parameters.Clear();

            parameters.Add(new MySqlParameter("@idVale", vale.idVale));
            parameters.Add(new MySqlParameter("@consecutivo", vale.consecutivo));
            parameters.Add(new MySqlParameter("@origen", vale.origen));
            parameters.Add(new MySqlParameter("@fechaOrigen", vale.fechaOrigen));
            parameters.Add(new MySqlParameter("@idOrigen", vale.idOrigen));
            parameters.Add(new MySqlParameter("@consecutivoOrigen", vale.consecutivoOrigen));
            parameters.Add(new MySqlParameter("@montoVale", vale.montoVale));
            parameters.Add(new MySqlParameter("@concepto", vale.concepto));
            parameters.Add(new MySqlParameter("@autoriza", vale.autoriza));
            parameters.Add(new MySqlParameter("@estatus", vale.estatus));
            // The stored branch is the session's current branch, not vale.sucursal, while the
            // sequence above was numbered with vale.sucursal.idSucursal.
            parameters.Add(new MySqlParameter("@idSucursal", UsuarioLoginCache.sucursalActual.idSucursal));
            parameters.Add(new MySqlParameter("@fechaCreacion", vale.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", vale.usuarioCreacion));
            parameters.Add(new MySqlParameter("@maquinaCreacion", vale.maquinaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", vale.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", vale.usuarioModificacion));
            parameters.Add(new MySqlParameter("@maquinaModificacion", vale.maquinaModificacion));
            parameters.Add(new MySqlParameter("@comentarioEstatus", vale.comentarioEstatus));
            parameters.Add(new MySqlParameter("@identificador",vale.identificador));
            parameters.Add(new MySqlParameter("@idSucursalOrigen", vale.idSucursalOrigen));

            // Affected rows of the header insert; the products are written only when it is
            // positive.
            int resultProducts = ExecuteNonQuery(insertVale.ToString(), tipoConexion);

            if (resultProducts > 0)
            {
                // A null or empty product list skips the second insert, and the header alone
                // counts as success.
                if (vale.productosVale != null && vale.productosVale.Count() > 0){ 
                    List<string> lp = new List<string>();
                    parameters.Clear();
                    // One shared @idVale for every tuple; each product gets its own numbered
                    // parameters.
                    parameters.Add(new MySqlParameter("@idVale", vale.idVale));
                    int indice = 0;
                    foreach (var item in vale.productosVale)
                    {
                        // With two products lp holds
                        // "(@idVale,@idProducto0,@cantidad0,@precio0,@importe0)" and
                        // "(@idVale,@idProducto1,@cantidad1,@precio1,@importe1)", which are joined
                        // with a comma into one insert.
                        lp.Add(string.Format("(@idVale,@idProducto{0},@cantidad{0},@precio{0},@importe{0})", indice));
                        parameters.Add(new MySqlParameter("@idProducto" + indice, item.idProducto));
                        parameters.Add(new MySqlParameter("@cantidad" + indice, item.cantidad));
                        parameters.Add(new MySqlParameter("@precio" + indice, item.precio));
                        parameters.Add(new MySqlParameter("@importe" + indice, item.importe));
                        indice++;
                    }
                    insertProductoVale.Append(string.Join(",", lp));
                    insertProductoVale.Append(";");
                    // All products go in a single statement, so one round trip covers the whole
                    // list.
                    result = ExecuteNonQuery(insertProductoVale.ToString(), tipoConexion);

                }
                // The caller receives the consecutive number, not the affected-row count of either
                // insert.
                result = vale.consecutivo;


            }

            return result;
        }

        /// <summary>
        /// Changes only status fields of the row with vale.idVale and returns the affected-row
        /// count from ExecuteNonQuery, which is 0 when no row has that id.
        /// </summary>
        public long entityUpdate(Vale vale, TipoConexion tipoConexion)
        {

            long result = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idVale", vale.idVale));
            parameters.Add(new MySqlParameter("@estatus", vale.estatus));
            // The user and machine come from the login session and the local machine name, not
            // from the vale; only the date and comment come from the vale.
            parameters.Add(new MySqlParameter("@usuarioModificacion", UsuarioLoginCache.username));
            parameters.Add(new MySqlParameter("@fechaModificacion", vale.fechaModificacion));
            parameters.Add(new MySqlParameter("@maquinaModificacion", Environment.MachineName));
            parameters.Add(new MySqlParameter("@comentarioEstatus", vale.comentarioEstatus));
            // vale.sucursalEstatus must be set, or reading its idSucursal throws
            // NullReferenceException.
            parameters.Add(new MySqlParameter("@sucursalEstatus", vale.sucursalEstatus.idSucursal));

            result = ExecuteNonQuery(updateVale.ToString(), tipoConexion);
            return result;
        }

        /// <summary>
        /// Deleting through this repository is not supported; callers get NotSupportedException.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Listing all vouchers is not supported; callers get NotSupportedException.
        /// </summary>
        public IEnumerable<Vale> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// True when at least one voucher with this origin id has an estatus other than 2 or 3,
        /// whatever its origen.
        /// </summary>
        public bool validarValeExistente(long idOrigen, TipoConexion tipoConexion){
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idOrigen", idOrigen));
            DataTable table = ExecuteReaderParameters(selectValidarValeExistente.ToString(), tipoConexion);
            if (table != null && table.Rows.Count > 0){
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same status filter as the overload above, but the origen must also match. Returns the
        /// first matching row as a new Vale, or null. Its sucursal and sucursalEstatus are not
        /// filled in.
        /// </summary>
        public Vale validarValeExistente(long idOrigen, OrigenMovimientoFinanciero origen, TipoConexion tipoConexion){
            
            Vale vale = null;
            
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idOrigen", idOrigen));
            parameters.Add(new MySqlParameter("@origen", origen));

            DataTable table = ExecuteReaderParameters(selectValidarValeExistenteOrigen.ToString(), tipoConexion);

            if (table != null && table.Rows.Count > 0)
            {
                vale = new Vale();
                DataRow row = table.Rows[0];
                vale.idVale = long.Parse(row["idVale"].ToString());
                vale.consecutivo = int.Parse(row["consecutivo"].ToString());
                vale.origen = (OrigenMovimientoFinanciero)int.Parse(row["origen"].ToString());
                vale.fechaOrigen = Convert.ToDateTime(row["fechaOrigen"].ToString());
                vale.idOrigen = long.Parse(row["idOrigen"].ToString());
                vale.consecutivoOrigen = int.Parse(row["consecutivoOrigen"].ToString());
                vale.montoVale = double.Parse(row["montoVale"].ToString());
                vale.concepto = row["concepto"].ToString();
                vale.autoriza = row["autoriza"].ToString();
                vale.estatus = (EstatusMovimientoFinanciero)int.Parse(row["estatus"].ToString());
                vale.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                vale.usuarioCreacion = row["usuarioCreacion"].ToString();
                vale.maquinaCreacion = row["maquinaCreacion"].ToString();
                vale.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                vale.usuarioModificacion = row["usuarioModificacion"].ToString();
                vale.maquinaModificacion = row["maquinaModificacion"].ToString();
                vale.comentarioEstatus = row["comentarioEstatus"].ToString();
                vale.identificador = row["identificador"].ToString();
                vale.idSucursalOrigen = long.Parse(row["idSucursalOrigen"].ToString());
            }
            return vale;
            
        }

        /// <summary>
        /// Looks a voucher up by "identificador-consecutivo"; for example identificador "A" and
        /// consecutivo 15 match the reference "A-15". Returns the first match as a new Vale or
        /// null, without products.
        /// </summary>
        public Vale buscarPorReferencia(string referencia, TipoConexion tipoConexion){
            parameters = new List<MySqlParameter>();
            Vale vale = null;

            parameters.Add(new MySqlParameter("@referencia", referencia));

            DataTable table = ExecuteReaderParameters(selectReferencia.ToString(), tipoConexion);

            if (table != null && table.Rows.Count > 0)
            {
                vale = new Vale();
                DataRow row = table.Rows[0];
                vale.idVale = long.Parse(row["idVale"].ToString());
                vale.consecutivo = int.Parse(row["consecutivo"].ToString());
                vale.origen = (OrigenMovimientoFinanciero)int.Parse(row["origen"].ToString());
                vale.fechaOrigen = Convert.ToDateTime(row["fechaOrigen"].ToString());
                vale.idOrigen = long.Parse(row["idOrigen"].ToString());
                vale.consecutivoOrigen = int.Parse(row["consecutivoOrigen"].ToString());
                vale.montoVale = double.Parse(row["montoVale"].ToString());
                vale.concepto = row["concepto"].ToString();
                vale.autoriza = row["autoriza"].ToString();
                vale.estatus = (EstatusMovimientoFinanciero)int.Parse(row["estatus"].ToString());
                vale.sucursal = new Sucursal { idSucursal = long.Parse(row["idSucursal"].ToString()) };
                vale.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                vale.usuarioCreacion = row["usuarioCreacion"].ToString();
                vale.maquinaCreacion = row["maquinaCreacion"].ToString();
                vale.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                vale.usuarioModificacion = row["usuarioModificacion"].ToString();
                vale.maquinaModificacion = row["maquinaModificacion"].ToString();
                vale.comentarioEstatus = row["comentarioEstatus"].ToString();
                vale.identificador = row["identificador"].ToString();
                vale.idSucursalOrigen = long.Parse(row["idSucursalOrigen"].ToString());
            }
            return vale;
        }


        /// <summary>
        /// Loads one voucher by id without its products and returns null when the id is not found.
        /// Unlike the other reads, it also fills sucursalEstatus when that column holds a number.
        /// </summary>
        public Vale valePorId(long idVale, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            Vale vale = null;

            parameters.Add(new MySqlParameter("@idVale", idVale));

            DataTable table = ExecuteReaderParameters(selectPorId.ToString(), tipoConexion);

            if (table != null && table.Rows.Count > 0)
            {
                vale = new Vale();
                DataRow row = table.Rows[0];
                vale.idVale = long.Parse(row["idVale"].ToString());
                vale.consecutivo = int.Parse(row["consecutivo"].ToString());
                vale.origen = (OrigenMovimientoFinanciero)int.Parse(row["origen"].ToString());
                vale.fechaOrigen = Convert.ToDateTime(row["fechaOrigen"].ToString());
                vale.idOrigen = long.Parse(row["idOrigen"].ToString());
                vale.consecutivoOrigen = int.Parse(row["consecutivoOrigen"].ToString());
                vale.montoVale = double.Parse(row["montoVale"].ToString());
                vale.concepto = row["concepto"].ToString();
                vale.autoriza = row["autoriza"].ToString();
                vale.estatus = (EstatusMovimientoFinanciero)int.Parse(row["estatus"].ToString());
                vale.sucursal = new Sucursal { idSucursal = long.Parse(row["idSucursal"].ToString()) };
                vale.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                vale.usuarioCreacion = row["usuarioCreacion"].ToString();
                vale.maquinaCreacion = row["maquinaCreacion"].ToString();
                vale.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                vale.usuarioModificacion = row["usuarioModificacion"].ToString();
                vale.maquinaModificacion = row["maquinaModificacion"].ToString();
                vale.comentarioEstatus = row["comentarioEstatus"].ToString();
                vale.identificador = row["identificador"].ToString();
                vale.idSucursalOrigen = long.Parse(row["idSucursalOrigen"].ToString());

                long idSucursalEstatus = 0;
                // A null sucursalEstatus comes back as an empty string, TryParse fails, and
                // vale.sucursalEstatus stays unset instead of throwing.
                if (long.TryParse(row["sucursalEstatus"].ToString(), out idSucursalEstatus))
                {
                    vale.sucursalEstatus = new Sucursal { idSucursal = idSucursalEstatus };
                }
            }
            return vale;

        }
    }
}
