/*
 * Reads and writes uniform records in a MySQL table, joined to the product table so each record
 * also carries the product's internal code. The SQL text is built once in the constructor from
 * table names in Common.Objetos.Tablas and reused by every call. Each write or filtered read first
 * rebuilds the shared parameters list inherited from RepositorioMaestro and then runs one of the
 * inherited Execute helpers, which take no parameter argument. Inserting can take two round trips:
 * one to generate a time-based id and one to insert the row.
 */
using Common.Entities;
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
    public class RepositorioUniformes : RepositorioMaestro, IRepositorioUniformes
    {
        /// <summary>
        /// SQL texts are filled in once by the constructor and only read afterwards through
        /// ToString.
        /// </summary>
        StringBuilder insert;
        StringBuilder select;
        StringBuilder update;
        StringBuilder selectUniformePorId;
        StringBuilder selectUniformePorCodigo;
        StringBuilder selectObtenerId;

        public RepositorioUniformes()
        {
            // The eleven columns are bound to placeholders of the same names, so entityAdd must
            // add a parameter for every one of them, including the id.
            insert = new StringBuilder(string.Format(@"insert into {0} 
                                                        (idUniforme,
                                                         codigo,
                                                         descripcion,                                                         
                                                         costo,
                                                         estatus,
                                                         fechaCreacion,
                                                         usuarioCreacion,
                                                         fechaModificacion,
                                                         usuarioModificacion,
                                                         idProducto,
                                                         existencia) 
                                                values 
                                                        (@idUniforme,
                                                         @codigo,
                                                         @descripcion,
                                                         @costo,
                                                         @estatus,
                                                         @fechaCreacion,
                                                         @usuarioCreacion,
                                                         @fechaModificacion,
                                                         @usuarioModificacion,
                                                         @idProducto,
                                                         @existencia)", Common.Objetos.Tablas.UNIFORME));

            // A left join keeps uniforms whose idProducto has no matching product; for those rows
            // codigoProducto comes back as DBNull, which ToString turns into an empty string.
            select = new StringBuilder(string.Format(@"select A.idUniforme,
                                                              A.codigo, 
                                                              A.descripcion,
                                                              A.costo,
                                                              A.estatus,
                                                              A.fechaCreacion,
                                                              A.usuarioCreacion,
                                                              A.fechaModificacion,
                                                              A.usuarioModificacion,
                                                              A.idProducto,
                                                              B.codigoInterno as codigoProducto,
                                                              A.existencia
                                                       from {0} A
                                                       left join {1} B on (A.idProducto=B.idProducto)", Common.Objetos.Tablas.UNIFORME, Common.Objetos.Tablas.PRODUCTO));
            // Same columns and join as the catalogue query, narrowed to one id; callers read only
            // the first row.
            selectUniformePorId = new StringBuilder(string.Format(@"select A.idUniforme,
                                                              A.codigo, 
                                                              A.descripcion,
                                                              A.costo,
                                                              A.estatus,
                                                              A.fechaCreacion,
                                                              A.usuarioCreacion,
                                                              A.fechaModificacion,
                                                              A.usuarioModificacion,
                                                              A.idProducto,
                                                              B.codigoInterno as codigoProducto,
                                                              A.existencia
                                                       from {0} A
                                                       left join {1} B on (A.idProducto=B.idProducto)
	                                                   where A.idUniforme=@idUniforme", Common.Objetos.Tablas.UNIFORME, Common.Objetos.Tablas.PRODUCTO));

            // Same as the id lookup but filtered on codigo, so it matches the stored upper-cased
            // value that entityAdd writes.
            selectUniformePorCodigo = new StringBuilder(string.Format(@"select A.idUniforme,
                                                              A.codigo, 
                                                              A.descripcion,
                                                              A.costo,
                                                              A.estatus,
                                                              A.fechaCreacion,
                                                              A.usuarioCreacion,
                                                              A.fechaModificacion,
                                                              A.usuarioModificacion,
                                                              A.idProducto,
                                                              B.codigoInterno as codigoProducto,
                                                              A.existencia
                                                       from {0} A
                                                       left join {1} B on (A.idProducto=B.idProducto)
	                                                   where A.codigo=@codigo", Common.Objetos.Tablas.UNIFORME, Common.Objetos.Tablas.PRODUCTO));

            // Builds the new id as CODIGO_MODELO followed by a timestamp: the format yields
            // yyyyMMddHHmmss plus six microsecond digits (20 characters), and left(…,16) keeps the
            // 14 date-time digits and the first 2 fraction digits, i.e. hundredths of a second.
            // The result is later read with long.Parse, so it must be all digits and at most 19
            // digits long: a prefix of up to two digits always fits, a longer one can overflow.
            selectObtenerId = new StringBuilder(@"select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idUniforme");

            // codigo, fechaCreacion and usuarioCreacion are not in the SET list, so an update
            // never changes them even though they are on the entity.
            update = new StringBuilder(string.Format(@"update {0} set 
                                                         descripcion=@descripcion,                                                         
                                                         costo=@costo,
                                                         estatus=@estatus,
                                                         usuarioModificacion=@usuarioModificacion,
                                                         fechaModificacion=@fechaModificacion,
                                                         idProducto=@idProducto,
                                                         existencia=@existencia
                                                        where idUniforme=@idUniforme", Common.Objetos.Tablas.UNIFORME));
        }

        /// <summary>
        /// Loads every uniform with no filter and no parameters; when esCombo is true the list
        /// starts with a placeholder entry whose id is -1, so a combo box shows a prompt before the
        /// real rows.
        /// </summary>
        public IEnumerable<Uniforme> catalogo(bool esCombo)
        {
            List<Uniforme> lstUniforme = new List<Uniforme>();

            // Uses the general connection regardless of any caller choice, since this method takes
            // no TipoConexion.
            DataTable dtTabla = ExecuteReader(select.ToString(), TipoConexion.general);

            if (esCombo)
            {
                lstUniforme.Add(new Uniforme { idUniforme = -1, descripcion = "SELECCIONE..." });
            }

            if (dtTabla.Rows.Count > 0)
            {
                foreach (DataRow dr in dtTabla.Rows)
                {
                    // Each column is read through ToString and parsed, so a NULL in idUniforme,
                    // costo, estatus, idProducto or existencia becomes an empty string and makes
                    // its Parse call throw; the creation and modification fields are not loaded
                    // here.
                    lstUniforme.Add(new Uniforme
                    {
                        idUniforme = long.Parse(dr["idUniforme"].ToString()),
                        codigo = dr["codigo"].ToString(),
                        descripcion = dr["descripcion"].ToString(),
                        costo = double.Parse(dr["costo"].ToString()),
                        estatus = (EstatusEntidad)int.Parse(dr["estatus"].ToString()),
                        idProducto = long.Parse(dr["idProducto"].ToString()),
                        codigoProducto = dr["codigoProducto"].ToString(),
                        existencia = double.Parse(dr["existencia"].ToString())
                    });
                }
            }

            return lstUniforme;
        }

        /// <summary>
        /// Inserts a uniform and returns its id, or 0 when no id could be generated or no row was
        /// inserted. When idUniforme is 0 and the connection is general, the id is generated by the
        /// database and written back into the passed object before the insert; otherwise the
        /// caller's idUniforme is inserted as given.
        /// </summary>
        public long entityAdd(Uniforme uniforme, TipoConexion tipoConexion)
        {
            long idRetorno = 0;

            parameters = new List<MySqlParameter>();
            // This parameter is only used by the id query; it is added before the check so it is
            // already in place if that query runs.
            parameters.Add(new MySqlParameter("@CODIGO_MODELO", uniforme.CODIGO_MODELO));

            /*Obtiene el ID*/
            if (uniforme.idUniforme == 0 && tipoConexion == TipoConexion.general)
            {
                DataTable dt = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);

                // With no row from the id query the method stops here and returns 0 without
                // attempting the insert.
                if ((dt == null) || (dt.Rows.Count == 0))
                {
                    return idRetorno;
                }
                else
                {
                    DataRow dr = dt.Rows[0];
                    uniforme.idUniforme = long.Parse(dr["idUniforme"].ToString());
                }
            }

            // Removing @CODIGO_MODELO leaves exactly the eleven parameters the insert text names.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idUniforme", uniforme.idUniforme));
            // ToUpper is called on descripcion and codigo, so both must be non-null or this throws
            // NullReferenceException; they are stored upper-cased.
            parameters.Add(new MySqlParameter("@descripcion", uniforme.descripcion.ToUpper()));
            parameters.Add(new MySqlParameter("@codigo", uniforme.codigo.ToUpper()));
            parameters.Add(new MySqlParameter("@costo", uniforme.costo));
            // estatus is passed as the EstatusEntidad value itself, the same enum the reads
            // rebuild from the stored int.
            parameters.Add(new MySqlParameter("@estatus", uniforme.estatus));
            parameters.Add(new MySqlParameter("@fechaCreacion", uniforme.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", uniforme.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", uniforme.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", uniforme.usuarioModificacion));
            parameters.Add(new MySqlParameter("@idProducto", uniforme.idProducto));
            parameters.Add(new MySqlParameter("@existencia", uniforme.existencia));

            int resultado = ExecuteNonQuery(insert.ToString(), tipoConexion, "");

            // Any positive affected-row count counts as success; on 0 the method returns 0 even
            // though idUniforme may already have been set on the object above.
            if (resultado > 0)
            {
                idRetorno = uniforme.idUniforme;
            }

            return idRetorno;
        }

        public IEnumerable<Uniforme> entityList()
        {
            return null;
        }

        public int entityRemove(long idSucursal, TipoConexion tipoConexion)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Updates the row matching idUniforme and returns that id when at least one row was
        /// affected, or 0 otherwise. The caller must supply the id; nothing is generated here.
        /// </summary>
        public long entityUpdate(Uniforme uniforme, TipoConexion tipoConexion)
        {
            long idRetorno = 0;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idUniforme", uniforme.idUniforme));
            // Same upper-casing rule as the insert, so descripcion and codigo must not be null.
            parameters.Add(new MySqlParameter("@descripcion", uniforme.descripcion.ToUpper()));
            // The update text has no @codigo placeholder; this parameter is added to the list but
            // the code column keeps its stored value.
            parameters.Add(new MySqlParameter("@codigo", uniforme.codigo.ToUpper()));
            parameters.Add(new MySqlParameter("@costo", uniforme.costo));
            parameters.Add(new MySqlParameter("@estatus", uniforme.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", uniforme.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", uniforme.usuarioModificacion));
            parameters.Add(new MySqlParameter("@idProducto", uniforme.idProducto));
            parameters.Add(new MySqlParameter("@existencia", uniforme.existencia));

            // Only the fields in the SET list reach the table; fechaModificacion and
            // usuarioModificacion are taken from the object as given, not set here.
            int resultado = ExecuteNonQuery(update.ToString(), tipoConexion, "");

            if (resultado > 0)
            {
                idRetorno = uniforme.idUniforme;
            }

            return idRetorno;
        }

        /// <summary>
        /// Returns the first uniform whose codigo equals the argument, or null when the query gives
        /// no table or no rows. The argument is bound unchanged, so it has to be upper-cased to
        /// match values written by entityAdd.
        /// </summary>
        public Uniforme uniformePorCodigo(string codigo, TipoConexion tipoConexion)
        {
            Uniforme objUniforme = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@codigo", codigo));

            DataTable dt = ExecuteReaderParameters(selectUniformePorCodigo.ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                objUniforme = new Uniforme();

                DataRow dr = dt.Rows[0];

                objUniforme.idUniforme = long.Parse(dr["idUniforme"].ToString());
                objUniforme.descripcion = dr["descripcion"].ToString();
                objUniforme.codigo = dr["codigo"].ToString();
                objUniforme.costo = double.Parse(dr["costo"].ToString());
                objUniforme.estatus = (EstatusEntidad)int.Parse(dr["estatus"].ToString());
                // Dates go through ToString and Convert.ToDateTime, so they are parsed as text in
                // the current culture; a NULL date becomes an empty string and makes the
                // conversion throw.
                objUniforme.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                objUniforme.usuarioCreacion = dr["usuarioCreacion"].ToString();
                objUniforme.fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString());
                objUniforme.usuarioModificacion = dr["usuarioModificacion"].ToString();
                objUniforme.idProducto = long.Parse(dr["idProducto"].ToString());
                // Empty when the left join found no product for idProducto.
                objUniforme.codigoProducto = dr["codigoProducto"].ToString();
                objUniforme.existencia = double.Parse(dr["existencia"].ToString());
            }

            return objUniforme;
        }

        /// <summary>
        /// Same result rules as uniformePorCodigo, keyed on idUniforme: the first row becomes a
        /// fully populated Uniforme including audit fields, and no match gives null.
        /// </summary>
        public Uniforme uniformePorId(long idUniforme, TipoConexion tipoConexion)
        {
            Uniforme objUniforme = null;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idUniforme", idUniforme));

            // The id is the primary filter used by entityUpdate too, so this is the read that
            // shows an update's effect.
            DataTable dt = ExecuteReaderParameters(selectUniformePorId.ToString(), tipoConexion);

            if (dt != null && dt.Rows.Count > 0)
            {
                objUniforme = new Uniforme();

                DataRow dr = dt.Rows[0];

                objUniforme.idUniforme = long.Parse(dr["idUniforme"].ToString());
                objUniforme.descripcion = dr["descripcion"].ToString();
                objUniforme.codigo = dr["codigo"].ToString();
                objUniforme.costo = double.Parse(dr["costo"].ToString());
                objUniforme.estatus = (EstatusEntidad)int.Parse(dr["estatus"].ToString());
                objUniforme.fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString());
                objUniforme.usuarioCreacion = dr["usuarioCreacion"].ToString();
                objUniforme.fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString());
                objUniforme.usuarioModificacion = dr["usuarioModificacion"].ToString();
                objUniforme.idProducto = long.Parse(dr["idProducto"].ToString());
                objUniforme.codigoProducto = dr["codigoProducto"].ToString();
                objUniforme.existencia = double.Parse(dr["existencia"].ToString());
            }

            return objUniforme;
        }
    }
}
