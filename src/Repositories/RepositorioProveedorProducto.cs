/*
 * Stores and reads the links between products and suppliers in the PROVEEDOR_PRODUCTO table on
 * MySQL. The SQL text is built once in the constructor and reused, and each method replaces the
 * inherited parameters list before it runs a command through the base-class helpers. Because that
 * list is instance state, calls on one instance must run one at a time. entityAdd may first ask
 * the database for a generated id, then inserts the row, and for a principal link runs a follow-up
 * statement from ConsultaVarias. Reads turn DataTable rows into objects by parsing each value's
 * text, and update and listing throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Entities;
using DataAccess.Contracts;
using Common.Objetos;
using Common.ValueObjects;
using System.Data;
using MySql.Data.MySqlClient;
using Common.Catalogs;
using Common.Querys;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Fills the shared parameters list from RepositorioMaestro and runs the fixed statements
    /// below, or statements built by ConsultaVarias, against the connection chosen by TipoConexion.
    /// </summary>
    public class RepositorioProveedorProducto : RepositorioMaestro, IRepositorioProveedorProducto
    {
        #region [VARIABLES]
        //QUERYS
        private StringBuilder insert;
        private StringBuilder delete;
        private StringBuilder selectObtenerId;
        private StringBuilder selectObtenerPorId;
        #endregion

        #region [CONSTRUCTOR]
        public RepositorioProveedorProducto()
        {
            insert = new StringBuilder();
            insert.Append(string.Format("insert into {0} (idProveedorProducto,idProducto,idProveedor," +
                "usuarioCreacion,fechaCreacion,usuarioModificacion,fechaModificacion,esPrincipal,idSucursal) values " +
                "(@idProveedorProducto,@idProducto,@idProveedor,@usuarioCreacion,@fechaCreacion,@usuarioModificacion,@fechaModificacion," +
                "@esPrincipal,@idSucursal)", Tablas.PROVEEDOR_PRODUCTO));

            // The id is @CODIGO_MODELO followed by the first 16 characters of the server time in
            // the form yyyymmddhhmmss plus microseconds. That keeps 14 date-time digits and the
            // first 2 fractional digits. Since entityAdd parses the result as a long, which holds
            // at most 19 digits, the model code must be numeric and at most 3 digits long.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idProveedorProducto");


            selectObtenerPorId = new StringBuilder();
            selectObtenerPorId.Append(string.Format("select idProveedorProducto,idProducto,idProveedor,usuarioCreacion,fechaCreacion,usuarioModificacion," +
                "fechaModificacion,esPrincipal,idSucursal from {0} where idProveedorProducto=@idProveedorProducto", Tablas.PROVEEDOR_PRODUCTO));

            delete = new StringBuilder();
            delete.Append(string.Format("delete from {0} where idProveedorProducto=@idProveedorProducto", Tablas.PROVEEDOR_PRODUCTO));
        }
        #endregion

        #region [METODOS]

        public long entityAdd(ProveedorProducto proveedorProducto, TipoConexion tipoConexion)
        {
            long resultado = 0;
            //  configurar parámetros
            this.parameters = new List<MySqlParameter>();

            // An id is only generated for a new entity (id 0) on an external connection. In every
            // other case the id already on the entity, even 0, is inserted as it is.
            if (proveedorProducto.idProveedorProducto == 0 && tipoConexion == TipoConexion.Externa)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", proveedorProducto.CODIGO_MODELO));
                DataTable dtResultado = this.ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                // If no id row comes back, the method returns 0 and no insert is attempted.
                if (dtResultado == null || dtResultado.Rows.Count == 0)
                {
                    return resultado;
                }
                DataRow drRow = dtResultado.Rows[0];
                //GENERAR EL CODIGO DE LA entidad ProveedorProducto
                proveedorProducto.idProveedorProducto = long.Parse(drRow[Columnas.PROVEEDOR_PRODUCTO.idProveedorProducto].ToString());
            }

            // Removes @CODIGO_MODELO from the list so that the insert binds only its own
            // parameters.
            this.parameters.Clear();
            parameters.Add(new MySqlParameter("@idProveedorProducto", proveedorProducto.idProveedorProducto));
            parameters.Add(new MySqlParameter("@idProducto", proveedorProducto.idProducto));
            parameters.Add(new MySqlParameter("@idProveedor", proveedorProducto.idProveedor));
            parameters.Add(new MySqlParameter("@usuarioCreacion", proveedorProducto.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", proveedorProducto.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", proveedorProducto.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", proveedorProducto.fechaModificacion));
            parameters.Add(new MySqlParameter("@esPrincipal", proveedorProducto.esPrincipal));
            parameters.Add(new MySqlParameter("@idSucursal", proveedorProducto.idSucursal));

            // resul is the number of affected rows. When it is 0, the principal update is skipped
            // and 0 is returned.
            int resul = this.ExecuteNonQuery(insert.ToString(), tipoConexion);

            if (resul > 0)
            {
                // The principal update runs with the list still holding the insert's parameters,
                // so it can read @idProducto, @idProveedor and the other insert values. Its own
                // row count is ignored.
                if(proveedorProducto.esPrincipal)
                {
                    StringBuilder principal = new ConsultaVarias().actualizarProveedorPrincipal();
                    this.ExecuteNonQuery(principal.ToString(), tipoConexion);
                }
                // Returns the id that was inserted, either the one generated above or the one
                // supplied by the caller.
                resultado = proveedorProducto.idProveedorProducto;
            }

            return resultado;
        }

        /// <summary>
        /// Returns the number of rows deleted, so 0 means no link had that id.
        /// </summary>
        public int entityRemove(long idProveedorProducto, TipoConexion tipoConexion)
        {
            int resultado = 0;
            this.parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProveedorProducto", idProveedorProducto));

            resultado = this.ExecuteNonQuery(delete.ToString(), tipoConexion);

            return resultado;
        }

        /// <summary>
        /// Returns an empty list when the query gives no rows. A null or empty value in any numeric
        /// or date column makes long.Parse or Convert.ToDateTime throw and stops the whole read.
        /// </summary>
        public IEnumerable<CatalogoProveedor> proveedoresProducto(long idProducto, bool esCombo, long idSucursal, TipoConexion tipoConexion)
        {
            this.parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProducto", idProducto));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            DataTable dtResultado = this.ExecuteReaderParameters(new ConsultaVarias().proveedoresProducto().ToString(), tipoConexion);
            List<CatalogoProveedor> proveedores = new List<CatalogoProveedor>();
            if (dtResultado != null && dtResultado.Rows.Count > 0)
            {
                foreach (DataRow drRow in dtResultado.Rows)
                {
                    // The e-mail address is lower-cased, and esPrincipal is true only when the
                    // column's text is exactly "1". A value of "True" therefore maps to false.
                    proveedores.Add(new CatalogoProveedor
                    {
                        idProveedorProducto = long.Parse(drRow["idProveedorProducto"].ToString()),
                        idProveedor = long.Parse(drRow["idProveedor"].ToString()),
                        proveedor = drRow["proveedor"].ToString(),
                        telefono = drRow["telefono"].ToString(),
                        contacto = drRow["contacto"].ToString(),
                        condicion = drRow["condicion"].ToString(),
                        correo = drRow["correo"].ToString().ToLower(),
                        idPersona = long.Parse(drRow["idPersona"].ToString()),
                        fechaCreacion = Convert.ToDateTime(drRow["fechaCreacion"].ToString()),
                        esPrincipal = drRow["esPrincipal"].ToString().Equals("1")

                    });
                }
            }

            return proveedores;
        }

        /// <summary>
        /// Returns -1 when the duplicate check finds any row and 0 otherwise. The SQL text depends
        /// on the idProveedorProducto passed to ConsultaVarias, and all four parameters are bound
        /// whether or not that text uses them.
        /// </summary>
        public long validarProveedorExistente(long idProveedorProducto, long idProveedor, long idProducto, long idSucursal, TipoConexion tipoConexion)
        {
            this.parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idProveedor", idProveedor));
            parameters.Add(new MySqlParameter("@idProducto", idProducto));
            parameters.Add(new MySqlParameter("@idProveedorProducto", idProveedorProducto));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            DataTable dtResultado = this.ExecuteReaderParameters(new ConsultaVarias().validarProveedorExistente(idProveedorProducto).ToString(), tipoConexion);
            if (dtResultado != null && dtResultado.Rows.Count > 0)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Returns null when no row has the id. When rows are found, only the first one is mapped.
        /// </summary>
        public ProveedorProducto proveedorProductoPorId(long idProveedorProducto, TipoConexion tipoConexion)
        {
            ProveedorProducto proveedorproducto = null;
            this.parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProveedorProducto", idProveedorProducto));

            DataTable dtResultado = this.ExecuteReaderParameters(selectObtenerPorId.ToString(), tipoConexion);

            if (dtResultado != null && dtResultado.Rows.Count > 0)
            {
                proveedorproducto = new ProveedorProducto();
                DataRow drRow = dtResultado.Rows[0];

                proveedorproducto.idProveedorProducto = long.Parse(drRow[Columnas.PROVEEDOR_PRODUCTO.idProveedorProducto].ToString());
                proveedorproducto.idProducto = long.Parse(drRow[Columnas.PROVEEDOR_PRODUCTO.idProducto].ToString());
                proveedorproducto.idProveedor = long.Parse(drRow[Columnas.PROVEEDOR_PRODUCTO.idProveedor].ToString());
                proveedorproducto.usuarioCreacion = drRow[Columnas.PROVEEDOR_PRODUCTO.usuarioCreacion].ToString();
                proveedorproducto.fechaCreacion = Convert.ToDateTime(drRow[Columnas.PROVEEDOR_PRODUCTO.fechaCreacion].ToString());
                proveedorproducto.usuarioModificacion = drRow[Columnas.PROVEEDOR_PRODUCTO.usuarioModificacion].ToString();
                proveedorproducto.fechaModificacion = Convert.ToDateTime(drRow[Columnas.PROVEEDOR_PRODUCTO.fechaModificacion].ToString());
                // As in proveedoresProducto, only the text "1" counts as principal.
                proveedorproducto.esPrincipal = drRow["esPrincipal"].ToString().Equals("1");
                proveedorproducto.idSucursal = long.Parse(drRow[Columnas.PROVEEDOR_PRODUCTO.idSucursal].ToString());
                
            }

            return proveedorproducto;
        }
        #endregion

        /// <summary>
        /// Updating a link is not supported, so any caller gets NotSupportedException.
        /// </summary>
        public long entityUpdate(ProveedorProducto entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Listing every link is not supported, so any caller gets NotSupportedException.
        /// </summary>
        public IEnumerable<ProveedorProducto> entityList()
        {
            throw new NotSupportedException();
        }
    }
}
