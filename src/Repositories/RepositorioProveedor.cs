/*
 * Reads and writes supplier records in MySQL and maps the rows to and from the Proveedor entity
 * and its catalog and product views. The constructor builds three fixed SQL texts. The other
 * statements come from ConsultaProveedor. Each method first replaces the inherited parameters list
 * with the values for its own statement and then runs the query. Only entityAdd issues two
 * statements in sequence: an id lookup, then the insert. Enum fields are stored as their integer
 * values and cast back on reading, with -1 used to mean "not set" in some columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Common.ValueObjects;
using Common.Entities;
using DataAccess.Contracts;
using Common.Querys;
using Common.Catalogs;
using Common.Objetos;
using MySql.Data.MySqlClient;

namespace DataAccess.Repositories
{
    public class RepositorioProveedor : RepositorioMaestro, IRepositorioProveedor, IRepositorioGenerico<Proveedor>
    {
        StringBuilder insert;
        StringBuilder selectObtenerId;
        StringBuilder selectClientePorId;
        public RepositorioProveedor()
        {
            // Builds a new id by joining @CODIGO_MODELO with the current time written as digits.
            // The format yields fourteen digits for date and time plus six for microseconds.
            // LEFT(...,16) keeps the whole seconds and the first two fraction digits, which is
            // hundredths of a second. With a prefix of 7, the id is 7 followed by sixteen digits,
            // seventeen digits in all. Two inserts with the same prefix in the same hundredth of a
            // second get the same id.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idProveedor");

            // The column list and the @-parameter names must stay in the same order and stay
            // matched to the Add calls in entityAdd, which bind all twenty-two values.
            insert = new StringBuilder(
                string.Format("insert into {0} (idProveedor, idPersona, telefono, telefono2, observaciones, contacto, fax, condicion, correo, contactoCompra, contactoPago, metodoEnvio, estatus, usuarioCreacion, fechaCreacion, fechaModificacion, usuarioModificacion, diasEntrega, areaProveedor, modoContacto,metodoSurtido,formaPago) values (@idProveedor,@idPersona,@telefono,@telefono2,@observaciones,@contacto,@fax,@condicion,@correo,@contactoCompra,@contactoPago,@metodoEnvio,@estatus,@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion,@diasEntrega,@areaProveedor,@modoContacto,@metodoSurtido,@formaPago)", Tablas.PROVEEDOR)
                );

            // Keyed on idProveedor only. proveedorPorId reads every column listed here by name, so
            // removing a column breaks that mapping.
            selectClientePorId = new StringBuilder(
                string.Format("select idProveedor, idPersona, telefono, telefono2, observaciones, contacto, fax, condicion, correo, contactoCompra, contactoPago, metodoEnvio, estatus, usuarioCreacion, fechaCreacion, fechaModificacion, usuarioModificacion, diasEntrega, areaProveedor, modoContacto, metodoSurtido, formaPago from {0} where idProveedor=@idProveedor", Tablas.PROVEEDOR)
                );
        }

        /// <summary>
        /// Returns the supplier id on success and 0 when no id could be obtained or the insert
        /// changed no rows. The entity's idProveedor is overwritten with the generated id, so the
        /// caller sees the new id on the object even if the insert then fails.
        /// </summary>
        public long entityAdd(Common.Entities.Proveedor proveedor, Common.ValueObjects.TipoConexion tipoConexion)
        {
            long retorno = 0;
            parameters = new List<MySqlParameter>(); 
           
            // An id is generated only for a new record (id 0) on a MySQL connection. Any other
            // caller-supplied id is inserted as given.
            if (proveedor.idProveedor == 0 && tipoConexion == TipoConexion.mysql)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", proveedor.CODIGO_MODELO));
                DataTable dtIdProveedor = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                // If the id lookup returns nothing, nothing is inserted and 0 is returned.
                if (dtIdProveedor == null || dtIdProveedor.Rows.Count == 0)
                {
                    return retorno;
                }
                DataRow row = dtIdProveedor.Rows[0];
                // The concatenated text must be all digits and within the long range, or
                // long.Parse throws. For example, a prefix longer than three digits makes the id
                // longer than a long can hold.
                proveedor.idProveedor = long.Parse(row["idProveedor"].ToString());
            }
            // Drops @CODIGO_MODELO so that only the insert's own parameters are bound for the next
            // statement.
            parameters.Clear();

            parameters.Add(new MySqlParameter("@idProveedor", proveedor.idProveedor));
            parameters.Add(new MySqlParameter("@idPersona", proveedor.persona.idPersona));
            parameters.Add(new MySqlParameter("@telefono", proveedor.telefono));
            parameters.Add(new MySqlParameter("@telefono2", proveedor.telefono2));
            // The text fields are case-normalised before storage: upper case for names and notes,
            // lower case for the email address. Each of these properties must be non-null, or
            // ToUpper/ToLower throws before anything is written.
            parameters.Add(new MySqlParameter("@observaciones", proveedor.observaciones.ToUpper()));
            parameters.Add(new MySqlParameter("@contacto", proveedor.contacto.ToUpper()));
            parameters.Add(new MySqlParameter("@fax", proveedor.fax.ToUpper()));
            parameters.Add(new MySqlParameter("@condicion", proveedor.condicion.ToUpper()));
            parameters.Add(new MySqlParameter("@correo", proveedor.correo.ToLower()));
            parameters.Add(new MySqlParameter("@contactoCompra", proveedor.contactoCompra.ToUpper()));
            parameters.Add(new MySqlParameter("@contactoPago", proveedor.contactoPago.ToUpper()));
            // Enum values are stored as their integer codes. proveedorPorId casts them back, so
            // the enum numbering must stay stable.
            parameters.Add(new MySqlParameter("@metodoEnvio", (int)proveedor.metodoEnvio));
            parameters.Add(new MySqlParameter("@estatus", proveedor.estatus));
            parameters.Add(new MySqlParameter("@usuarioCreacion", proveedor.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", proveedor.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", proveedor.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", proveedor.usuarioModificacion));
            parameters.Add(new MySqlParameter("@diasEntrega", proveedor.diasEntrega));
            parameters.Add(new MySqlParameter("@areaProveedor", (int)proveedor.area));
            parameters.Add(new MySqlParameter("@modoContacto", (int)proveedor.modoContacto));
            parameters.Add(new MySqlParameter("@metodoSurtido", (int)proveedor.metodoSurtido));
            parameters.Add(new MySqlParameter("@formaPago", (int)proveedor.formaPago));
            int result = ExecuteNonQuery(insert.ToString(), tipoConexion,"") ;

                // A positive affected-row count is the only success signal. Any other result
                // leaves retorno at 0.
                if (result > 0)
                {
                    retorno = proveedor.idProveedor;
                }
            return retorno;
        }




        /// <summary>
        /// Lists suppliers for display. esCombo only adds a leading placeholder entry and does not
        /// change the query. When there are no rows, the result is the placeholder alone, or an
        /// empty list.
        /// </summary>
        public IEnumerable<Common.Catalogs.CatalogoProveedor> catalogo(bool esCombo)
        {
            DataTable dtDatos = ExecuteReader(new ConsultaProveedor().listaProveedor(false).ToString(), TipoConexion.mysql);
            List<Common.Catalogs.CatalogoProveedor> lstCatalogo = new List<CatalogoProveedor>();
            if (esCombo)
            {
                // Placeholder with id -1, so a combo box can show a "select" prompt that matches
                // no real supplier.
                lstCatalogo.Add(new CatalogoProveedor { idProveedor = -1, proveedor = "SELECCIONE..." });
            }
            if (dtDatos != null && dtDatos.Rows.Count > 0)
            {                
                foreach (DataRow row in dtDatos.Rows)
                {
                    lstCatalogo.Add(new CatalogoProveedor
                    {
                        idProveedor = long.Parse(row["idProveedor"].ToString()),
                        proveedor = row["proveedor"].ToString(),
                        telefono = row["telefono"].ToString(),
                        contacto = row["contacto"].ToString(),
                        condicion = row["condicion"].ToString(),
                        correo = row["correo"].ToString().ToLower(),
                        idPersona = long.Parse(row["idPersona"].ToString()),
                        areaProveedor = row["areaProveedor"].ToString().Equals("-1")?"": ((AreaProveedor)int.Parse(row["areaProveedor"].ToString())).ToString(),
                        modoContacto = row["modoContacto"].ToString().Equals("-1")?"":((ModoContactoProveedor)int.Parse(row["modoContacto"].ToString())).ToString()
                    });              
                }
            }
            return lstCatalogo;
        }


        /// <summary>
        /// Removal is not provided by this repository. Every call throws NotSupportedException.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Updates an existing supplier by idProveedor and returns that id when at least one row
        /// changed, or 0 otherwise. Creation user and date are not bound, so those columns keep
        /// their insert values.
        /// </summary>
        public long entityUpdate(Proveedor proveedor, TipoConexion tipoConexion)
        {
            long retorno = 0;
            parameters = new List<MySqlParameter>(); 
            parameters.Add(new MySqlParameter("@idProveedor", proveedor.idProveedor));
            parameters.Add(new MySqlParameter("@idPersona", proveedor.persona.idPersona));
            parameters.Add(new MySqlParameter("@telefono", proveedor.telefono));
            parameters.Add(new MySqlParameter("@telefono2", proveedor.telefono2));
            parameters.Add(new MySqlParameter("@observaciones", proveedor.observaciones.ToUpper()));
            parameters.Add(new MySqlParameter("@contacto", proveedor.contacto.ToUpper()));
            // fax is passed unchanged here, while entityAdd upper-cases it.
            parameters.Add(new MySqlParameter("@fax", proveedor.fax));
            parameters.Add(new MySqlParameter("@condicion", proveedor.condicion.ToUpper()));
            parameters.Add(new MySqlParameter("@correo", proveedor.correo.ToLower()));
            parameters.Add(new MySqlParameter("@contactoCompra", proveedor.contactoCompra.ToUpper()));
            parameters.Add(new MySqlParameter("@contactoPago", proveedor.contactoPago.ToUpper()));
            parameters.Add(new MySqlParameter("@metodoEnvio", (int)proveedor.metodoEnvio));
            parameters.Add(new MySqlParameter("@estatus", proveedor.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", proveedor.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", proveedor.usuarioModificacion));
            parameters.Add(new MySqlParameter("@diasEntrega", proveedor.diasEntrega));
            parameters.Add(new MySqlParameter("@areaProveedor", (int)proveedor.area));
            parameters.Add(new MySqlParameter("@modoContacto", (int)proveedor.modoContacto));
            parameters.Add(new MySqlParameter("@metodoSurtido", (int)proveedor.metodoSurtido));
            parameters.Add(new MySqlParameter("@formaPago", (int)proveedor.formaPago));
            // The UPDATE text comes from ConsultaProveedor. Its parameter names must match the
            // ones bound above.
            int result = ExecuteNonQuery(new ConsultaProveedor().actualizarProveedor().ToString(), tipoConexion, "");
                if (result > 0)
                {
                    retorno = proveedor.idProveedor;
                }
            return retorno;
        }

        /// <summary>
        /// Listing full entities is not provided. Callers use catalogo or exportarCatalogo instead,
        /// and this throws NotSupportedException.
        /// </summary>
        public IEnumerable<Proveedor> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the supplier row mapped to an entity, or null when no row matches. Only
        /// idPersona is filled on the nested Persona.
        /// </summary>
        public Proveedor proveedorPorId(long idProveedor, TipoConexion tipoConexion)
        {
            Proveedor proveedor = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProveedor", idProveedor));
            DataTable dtProveedor = ExecuteReaderParameters(selectClientePorId.ToString(), tipoConexion);
            if (dtProveedor != null && dtProveedor.Rows.Count > 0)
            {
                proveedor = new Proveedor();
                DataRow row = dtProveedor.Rows[0];
                proveedor.idProveedor = long.Parse(row["idProveedor"].ToString());
                proveedor.persona = new Persona { idPersona = long.Parse(row["idPersona"].ToString()) };
                proveedor.telefono = row["telefono"].ToString();
                proveedor.telefono2 = row["telefono2"].ToString();
                proveedor.observaciones = row["observaciones"].ToString();
                proveedor.contacto = row["contacto"].ToString();
                proveedor.fax = row["fax"].ToString();
                proveedor.condicion = row["condicion"].ToString();
                proveedor.correo = row["correo"].ToString();
                proveedor.contactoCompra = row["contactoCompra"].ToString();
                proveedor.contactoPago = row["contactoPago"].ToString();
                // metodoEnvio is parsed leniently. An empty or non-numeric value becomes -1
                // instead of throwing, while the other numeric columns use int.Parse and throw on
                // such values.
                bool parsed = int.TryParse(row["metodoEnvio"].ToString(), out int valueParse);
                if (!parsed) { valueParse = -1; }
                proveedor.metodoEnvio = (MetodoEntrega)valueParse;
                proveedor.estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString());
                proveedor.usuarioCreacion = row["usuarioCreacion"].ToString();
                // Dates are round-tripped through text, so parsing depends on the current culture
                // reading the format that the row value's ToString produces.
                proveedor.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                proveedor.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                proveedor.usuarioModificacion = row["usuarioModificacion"].ToString();
                proveedor.diasEntrega = int.Parse(row["diasEntrega"].ToString());
                proveedor.area = (AreaProveedor)int.Parse(row["areaProveedor"].ToString());
                proveedor.modoContacto = (ModoContactoProveedor)int.Parse(row["modoContacto"].ToString());
                proveedor.metodoSurtido = (MetodoSurtido)int.Parse(row["metodoSurtido"].ToString());
                proveedor.formaPago = (FormaPagoProveedor)int.Parse(row["formaPago"].ToString());

            }         
          
            return proveedor;
        }

        /// <summary>
        /// Returns the supplier's products for one branch in two possible shapes. When regresaTabla
        /// is true, it returns the raw DataTable, which may be null. Otherwise it returns a
        /// List&lt;ProveedorProducto&gt;, so callers must cast according to the flag they passed.
        /// </summary>
        public object productosProveedor(long idProveedor, long idSucursal, bool regresaTabla, TipoConexion tipoConexion)
        {
            List<ProveedorProducto> lstProducto = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idProveedor", idProveedor));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));

            DataTable dtProveedorProducto = ExecuteReaderParameters(new ConsultaProveedor().productosProveedor().ToString(), tipoConexion);            
            if (regresaTabla)
            {
                return dtProveedorProducto;
            }
            // With no rows, the list is never created and null is returned rather than an empty
            // list.
            if (dtProveedorProducto != null && dtProveedorProducto.Rows.Count > 0)
            {
                lstProducto = new List<ProveedorProducto>();
                foreach (DataRow row in dtProveedorProducto.Rows)
                {
                    lstProducto.Add(new ProveedorProducto
                    {
                        idProducto = long.Parse(row["idProducto"].ToString()),
                        codigoInterno = row["codigoInterno"].ToString(),
                        descripcion = row["descripcion"].ToString(),
                        idProveedor = long.Parse(row["idProveedor"].ToString()),
                        proveedor = row["proveedor"].ToString(),
                        existencia = double.Parse(row["existencia"].ToString())
                    });
                }
            }
            return lstProducto;
        }

        /// <summary>
        /// Returns the export form of the supplier list (listaProveedor(true)) as an unmapped
        /// table, always on the MySQL connection.
        /// </summary>
        public DataTable exportarCatalogo()
        {
            return ExecuteReader(new ConsultaProveedor().listaProveedor(true).ToString(), TipoConexion.mysql);
        }
    }
}
