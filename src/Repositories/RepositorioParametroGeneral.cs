/*
 * Reads the general parameters table and switches a parameter's status on or off, through the
 * query helpers inherited from RepositorioMaestro. The SQL text is built once in the constructor
 * and reused on every call. Reads always go to the local connection, while the update runs on
 * whichever connection the caller names. Adding and removing parameters are not supported.
 */
using System;
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Common.Objetos;

namespace DataAccess.Repositories
{
    public class RepositorioParametroGeneral :RepositorioMaestro, IRepositorioParametroGeneral
    {

        StringBuilder select;
        StringBuilder update;
        StringBuilder selectActivos;
        public RepositorioParametroGeneral() {
            select = new StringBuilder(string.Format("select id, codigo, descripcion, estatus from {0}",Tablas.PARAMETRO_GENERAL));
            update = new StringBuilder(string.Format("update {0} set estatus=@estatus where id=@id", Tablas.PARAMETRO_GENERAL));
            selectActivos = new StringBuilder(string.Format("select codigo from {0} where estatus=1",Tablas.PARAMETRO_GENERAL));
        }

        public IEnumerable<ParametroGeneral> entityList()
        {
            List<ParametroGeneral> list = new List<ParametroGeneral>();
            // An empty table produces an empty list rather than null.
            DataTable data = ExecuteReader(select.ToString(), TipoConexion.Local);
            if (data.Rows.Count > 0) {
                foreach (DataRow item in data.Rows) {
                    // bool.Parse accepts only the text "True" or "False" in any case, so estatus
                    // must come back as a boolean value; a numeric text such as "1" would throw.
                    list.Add(new ParametroGeneral() {
                        id = int.Parse( item["id"].ToString()),
                        codigo = item["codigo"].ToString(),
                        descripcion = item["descripcion"].ToString(),
                        estatus = bool.Parse(item["estatus"].ToString())
                    });
                }
            }
            return list;
        }

        public long entityUpdate(ParametroGeneral parametroGeneral, TipoConexion tipoConexion)
        {
            long i = 0;
            // The query values reach ExecuteNonQuery through the inherited parameters field, not
            // as arguments. Assigning a new list discards the values from any earlier call, and it
            // must happen before the query runs.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@id", parametroGeneral.id));
            parameters.Add(new MySqlParameter("@estatus", parametroGeneral.estatus));
            // Returns whatever ExecuteNonQuery reports for the update.
            i = ExecuteNonQuery(update.ToString(), tipoConexion, "");
            return i;
        }


        /// <summary>
        /// Returns only the codes of rows whose estatus is 1, in the order the database returns
        /// them, or an empty list if there are none.
        /// </summary>
        public List<string> parametrosActivos()
        {
            List<string> list = new List<string>();
            DataTable data = ExecuteReader(selectActivos.ToString(), TipoConexion.Local);
            if (data.Rows.Count > 0)
            {
                foreach (DataRow item in data.Rows)
                {
                    list.Add(  item["codigo"].ToString());
                }
            }
            return list;
        }

        /// <summary>
        /// Throws NotSupportedException on every call, so callers cannot add parameters through
        /// this repository.
        /// </summary>
        public long entityAdd(ParametroGeneral entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws NotSupportedException on every call, so no id is ever removed.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
