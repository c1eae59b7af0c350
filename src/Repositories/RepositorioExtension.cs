/*
 * Builds fixed MySQL statements for the extension table once per instance and runs them through
 * the inherited execution helpers. Each write method replaces the inherited parameters list before
 * calling ExecuteNonQuery, which receives only the SQL text and connection type, so the list must
 * be filled first. The read uses the NORMAL connection and maps each row into an Extension.
 */
using Common.Entities;
using Common.Objetos;
using Common.Utils;
using Common.ValueObjects;
using DataAccess.Contracts;
using DataAccess.DataBase.Implementations;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioExtension:RepositorioMaestro, IRepositorioExtension
    {
        /// <summary>
        /// Built in the constructor and only read afterward through ToString.
        /// </summary>
        StringBuilder insert;
        StringBuilder select;
        StringBuilder update;
        StringBuilder delete;

        public RepositorioExtension()
        {
            // Only nombre and extension are written; the meal-hour columns are selected but
            // neither insert nor update sets them.
            insert = new StringBuilder(String.Format("insert into {0} (nombre, extension) values (@nombre, @extension)", Tablas.EXTENSION));
            select = new StringBuilder(String.Format("select idExtension, nombre, extension,horaComidaSemana, horaComidaFin, aplicaHoraComida from {0} order by extension ", Tablas.EXTENSION));
            update = new StringBuilder(String.Format("update {0} set nombre=@nombre,extension=@extension where idExtension=@idExtension", Tablas.EXTENSION));
            delete = new StringBuilder(String.Format("delete from {0} where idExtension=@idExtension", Tablas.EXTENSION));
        }

        public long entityAdd(Extension extension, TipoConexion tipoConexion)
        {
            // A new list per call keeps values from an earlier statement out of this one.
            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@nombre", extension.nombre));
            parameters.Add(new MySqlParameter("@extension", extension.extension));
            // The int from ExecuteNonQuery is widened to long for the return.
            int resultado = ExecuteNonQuery(insert.ToString(), tipoConexion);
            return resultado;
        }

        public IEnumerable<Extension> entityList()
        {
            DataTable dt = ExecuteReader(select.ToString(), TipoConexion.NORMAL);

            List<Extension> extensions = new List<Extension>();
            // With no rows the method returns an empty list, never null.
            if (dt.Rows.Count > 0)
            {
                
                foreach (DataRow row in dt.Rows)
                {
                    extensions.Add( new Extension
                    {
                        idExtension=long.Parse(row["idExtension"].ToString()),
                        nombre= row["nombre"].ToString(),
                        extension= row["extension"].ToString(),
                        horaComidaSemana=row["horaComidaSemana"].ToString(),
                        horaComidaFin= row["horaComidaFin"].ToString(),
                        aplicaHoraComida= row["aplicaHoraComida"].ToString().Equals("1"),
                    });
                }
            }
            return extensions;
        }

        public int entityRemove(long idExtension, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            // Binds the single placeholder of the delete statement.
            parameters.Add(new MySqlParameter("@idExtension", idExtension));
            int resultado = ExecuteNonQuery(delete.ToString(), tipoConexion);
            return resultado;
        }

        public long entityUpdate(Extension extension, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            // Parameters bind by name, so their order in the list does not need to match the
            // statement.
            parameters.Add(new MySqlParameter("@idExtension", extension.idExtension));
            parameters.Add(new MySqlParameter("@nombre", extension.nombre));
            parameters.Add(new MySqlParameter("@extension", extension.extension));
            int resultado = ExecuteNonQuery(update.ToString(), tipoConexion);
            return resultado;
        }
    }
}
