/*
 * Manages client segments with SQL texts built once in the constructor and reused on each call.
 * Both listings go through one mapper: catalogo shows only segments with estatus 1, and entityList
 * shows all of them. Removal sets estatus to 0 rather than deleting the row, so removed segments
 * drop out of catalogo but stay in entityList.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioSegmentoCliente : RepositorioMaestro, IRepositorioSegmentoCliente
    {
        private StringBuilder insert;
        private StringBuilder select;
        private StringBuilder update;
        private StringBuilder remove;

        public RepositorioSegmentoCliente()
        {
            insert = new StringBuilder(string.Format("insert into {0} (descripcion, estatus) values (@descripcion, @estatus)", Tablas.SEGMENTO_CLIENTE));
            // The table name is filled in now, while {0} is inserted as literal text. This leaves
            // a placeholder that catalogo fills with a where clause and entityList fills with
            // nothing.
            select = new StringBuilder(string.Format("select idSegmentoCliente, descripcion, estatus from {0} {1} order by descripcion", Tablas.SEGMENTO_CLIENTE, "{0}"));
            update = new StringBuilder(string.Format("update {0} set descripcion=@descripcion, estatus=@estatus where idSegmentoCliente=@idSegmentoCliente", Tablas.SEGMENTO_CLIENTE));
            remove = new StringBuilder(string.Format("update {0} set estatus=0 where idSegmentoCliente=@idSegmentoCliente", Tablas.SEGMENTO_CLIENTE));
        }

        public IEnumerable<SegmentoCliente> catalogo()
        {
            return lista(string.Format(select.ToString(), "where estatus=1"));
        }

        public IEnumerable<SegmentoCliente> entityList()
        {
            return lista(string.Format(select.ToString(), ""));
        }

        /// <summary>
        /// Descriptions are stored uppercased, and a null descripcion throws before any query runs.
        /// The method returns whatever ExecuteScalar yields for the insert.
        /// </summary>
        public long entityAdd(SegmentoCliente segmentoCliente, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@descripcion", segmentoCliente.descripcion.ToUpper()));
            parameters.Add(new MySqlParameter("@estatus", segmentoCliente.estatus));
            return ExecuteScalar(insert.ToString(), tipoConexion);
        }

        /// <summary>
        /// Updates description and status by id, uppercasing the description as entityAdd does, and
        /// returns the affected-row count.
        /// </summary>
        public long entityUpdate(SegmentoCliente segmentoCliente, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSegmentoCliente", segmentoCliente.idSegmentoCliente));
            parameters.Add(new MySqlParameter("@descripcion", segmentoCliente.descripcion.ToUpper()));
            parameters.Add(new MySqlParameter("@estatus", segmentoCliente.estatus));
            return ExecuteNonQuery(update.ToString(), tipoConexion);
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idSegmentoCliente", id));
            return ExecuteNonQuery(remove.ToString(), tipoConexion);
        }

        /// <summary>
        /// Runs through ExecuteReader without the parameters list, which these queries do not need.
        /// A null table yields an empty list, and estatus is cast from its int to EstatusEntidad.
        /// </summary>
        List<SegmentoCliente> lista(string consulta)
        {
            List<SegmentoCliente> segmentos = new List<SegmentoCliente>();
            DataTable dataTable = ExecuteReader(consulta);
            if (dataTable != null)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    segmentos.Add(new SegmentoCliente()
                    {
                        idSegmentoCliente = int.Parse(dataRow["idSegmentoCliente"].ToString()),
                        descripcion = dataRow["descripcion"].ToString(),
                        estatus = (EstatusEntidad)int.Parse(dataRow["estatus"].ToString())
                    });
                }
            }
            return segmentos;
        }
    }
}
