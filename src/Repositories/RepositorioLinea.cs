/*
 * Reads and writes rows of the table named by Common.Objetos.Tablas.LINEA through the query
 * helpers inherited from RepositorioMaestro. The constructor builds the insert, select and update
 * SQL once. Each write first replaces the shared parameters list and then runs the stored
 * statement, so parameters must be set right before each execution call. Reads always use the
 * CFDI40 connection. Writes use the connection type the caller passes.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioLinea : RepositorioMaestro, IRepositorioLinea
    {
        /// <summary>
        /// SQL text built once in the constructor. Values are bound later through @-named
        /// parameters, so only the table name is placed into the text.
        /// </summary>
        StringBuilder insert;
        StringBuilder select;
        StringBuilder update;

        public RepositorioLinea()
        {
            insert = new StringBuilder(String.Format("insert into {0} (descripcion, estatus) values (@descripcion, @estatus)", Common.Objetos.Tablas.LINEA));
            select = new StringBuilder(String.Format("select idLinea, descripcion, estatus from {0}", Common.Objetos.Tablas.LINEA));
            update = new StringBuilder(String.Format("update {0} set descripcion=@descripcion, estatus=@estatus where idLinea=@idLinea", Common.Objetos.Tablas.LINEA));
        }

        /// <summary>
        /// Maps every row to a Linea with only idLinea and descripcion filled. estatus keeps its
        /// default because the rows are not filtered or read for status.
        /// </summary>
        public IEnumerable<Linea> catalogo(bool esCombo)
        {
            List<Linea> catalogo = new List<Linea>();
            DataTable dataTable = ExecuteReader(select.ToString(), TipoConexion.CFDI40);
            // With esCombo true and three rows in the table, the list holds four items: the
            // placeholder with idLinea -1 at index 0, then the three rows in reader order.
            if (esCombo)
            {
                catalogo.Add(new Linea { idLinea = -1, descripcion = "SELECCIONE..." });
            }

            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    catalogo.Add(new Linea
                    {
                        idLinea = Int32.Parse(row["idLinea"].ToString()),
                        descripcion = row["descripcion"].ToString()
                    });
                }
            }

            return catalogo;
        }

        /// <summary>
        /// Returns what ExecuteNonQuery returns: the affected-row count, or -1 after a failure the
        /// base class has already reported. It is not the generated key.
        /// </summary>
        public long entityAdd(Linea linea, TipoConexion tipoConexion)
        {
            long idLinea = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@descripcion", linea.descripcion));
            parameters.Add(new MySqlParameter("@estatus", linea.estatus));
            idLinea = ExecuteNonQuery(insert.ToString(), tipoConexion);

            return idLinea;
        }

        /// <summary>
        /// Unlike catalogo, this also reads estatus by parsing the column text as an integer and
        /// casting it to EstatusEntidad.
        /// </summary>
        public IEnumerable<Linea> entityList()
        {
            DataTable dataTable = ExecuteReader(select.ToString(), TipoConexion.CFDI40);
            List<Linea> list = new List<Linea>();
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    list.Add(new Linea
                    {
                        idLinea = Int32.Parse(row["idLinea"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        estatus = (EstatusEntidad)Int32.Parse(row["estatus"].ToString())
                    });
                }
            }

            return list;
        }

        /// <summary>
        /// Deletion is not offered through this repository. Any call throws NotSupportedException.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Binds idLinea for the where clause together with the new values. The result is the
        /// affected-row count, so 0 means no row had that id, and -1 means the statement failed.
        /// </summary>
        public long entityUpdate(Linea linea, TipoConexion tipoConexion)
        {
            long idLinea = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idLinea", linea.idLinea));
            parameters.Add(new MySqlParameter("@descripcion", linea.descripcion));
            parameters.Add(new MySqlParameter("@estatus", linea.estatus));
            idLinea = ExecuteNonQuery(update.ToString(), tipoConexion);
            return idLinea;
        }
    }
}
