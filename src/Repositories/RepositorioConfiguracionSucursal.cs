/*
 * Keeps branch-level configuration values in the branch configuration table, each one identified
 * by a code plus a branch id. The constructor builds one insert text, one lookup text and one
 * update text. Each method replaces the inherited parameters field with its own values before
 * calling the base class. Lookups always use the master connection, while inserts and updates run
 * on whatever connection type the caller passes. Listing and removal throw NotSupportedException.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;
using Common;
using Common.Objetos;

namespace DataAccess.Repositories
{
    public class RepositorioConfiguracionSucursal : RepositorioMaestro, IRepositorioConfiguracionSucursal
    {

        #region ATRIBUTOS
        private StringBuilder insert;
        private StringBuilder select;
        private StringBuilder update;
        #endregion

        #region CONSTRUCTOR
        public RepositorioConfiguracionSucursal()
        {
            insert = new StringBuilder(string.Format("insert into {0} (codigo,descripcion,valor,idSucursal) values (@codigo,@descripcion,@valor,@idSucursal)",Tablas.CONFIGURACION_SUCURSAL));
            // The lookup key is the pair codigo plus idSucursal.
            select = new StringBuilder(string.Format("select idConfiguracionSucursal,codigo,descripcion,valor,idSucursal from {0} where codigo=@codigo and idSucursal=@idSucursal",Tablas.CONFIGURACION_SUCURSAL));
            // Only valor can change, and the row is located by its own id.
            update = new StringBuilder(string.Format("update {0} set valor=@valor where idConfiguracionSucursal=@idConfiguracionSucursal",Tablas.CONFIGURACION_SUCURSAL));
        }
        #endregion

        #region METODOS

        /// <summary>
        /// Returns null when no row matches the code and branch. If several rows match, each one
        /// overwrites the previous object, so the last row returned wins. The returned sucursal
        /// carries only idSucursal.
        /// </summary>
        public ConfiguracionSucursal obtenerConfiguracionPorId(string codigo,long idSucursal)
        {

            ConfiguracionSucursal configuracionSucursal = new ConfiguracionSucursal();
            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@codigo", codigo));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            DataTable dt = ExecuteReaderParameters(select.ToString(),TipoConexion.MAESTRO);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // idConfiguracionSucursal is parsed as an int from the cell text, while
                    // idSucursal is parsed as a long.
                    configuracionSucursal = new ConfiguracionSucursal()
                    {
                        idConfiguracionSucursal = int.Parse(row["idConfiguracionSucursal"].ToString()),
                        codigo = row["codigo"].ToString(),
                        descripcion = row["descripcion"].ToString(),
                        valor = row["valor"].ToString(),
                        sucursal = new Sucursal() {
                            idSucursal = long.Parse(row["idSucursal"].ToString())
                        }
                    };
                }

                return configuracionSucursal;
            }
            return null;
        }

        /// <summary>
        /// Returns the int that ExecuteNonQuery yields, widened to long; no generated key is read
        /// back. sucursal must be set, because its idSucursal is dereferenced when the parameters
        /// are built.
        /// </summary>
        public long entityAdd(ConfiguracionSucursal configuracionSucursal, TipoConexion tipoConexion)
        {
            long result=0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@codigo", configuracionSucursal.codigo));
            parameters.Add(new MySqlParameter("@descripcion", configuracionSucursal.descripcion));
            parameters.Add(new MySqlParameter("@valor",configuracionSucursal.valor));
            parameters.Add(new MySqlParameter("@idSucursal",configuracionSucursal.sucursal.idSucursal));
            result = ExecuteNonQuery(insert.ToString(),tipoConexion);

            return result;
        }

        public IEnumerable<ConfiguracionSucursal> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id,TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes only valor, leaving codigo, descripcion and branch as stored. The entity
        /// therefore needs a valid idConfiguracionSucursal, such as one obtained from
        /// obtenerConfiguracionPorId.
        /// </summary>
        public long entityUpdate(ConfiguracionSucursal configuracionSucursal, TipoConexion tipoConexion)
        {
            long result =0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idConfiguracionSucursal", configuracionSucursal.idConfiguracionSucursal));
            parameters.Add(new MySqlParameter("@valor", configuracionSucursal.valor));
            result = ExecuteNonQuery(update.ToString(), tipoConexion);

            return result;
        }
        #endregion

    }
}
