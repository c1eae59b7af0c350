/*
 * Reads and writes salary categories in the Tablas.CATEGORIA table through the inherited query
 * helpers. The constructor builds the select, insert and update text once. catalogo and entityList
 * run the same select but map different columns. entityAdd and entityUpdate fill the shared
 * parameters list with the four @ names those statements expect before executing. Removal is not
 * supported.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioCategoria : RepositorioMaestro, IRepositorioCategoria
    {
        //insert
        private StringBuilder insert;
        //select
        private StringBuilder select;
        //update
        private StringBuilder update;
        /// <summary>
        /// Each SQL string is built once per repository instance and only read afterwards through
        /// ToString, so the table name taken from Tablas is fixed at construction.
        /// </summary>
        public RepositorioCategoria()
        {
            insert = new StringBuilder($"insert into {Tablas.CATEGORIA} (idCategoria, descripcion, sueldoMinimo, sueldoMaximo) values (@idCategoria, @descripcion, @sueldoMinimo, @sueldoMaximo)");
            select = new StringBuilder($"select idCategoria, descripcion, sueldoMinimo, sueldoMaximo from {Tablas.CATEGORIA}");
            update = new StringBuilder($"update {Tablas.CATEGORIA} set descripcion=@descripcion, sueldoMinimo=@sueldoMinimo, sueldoMaximo=@sueldoMaximo where idCategoria=@idCategoria");
        }

        //contratos
        public IEnumerable<Categoria> catalogo(bool esCombo)
        {
            // Only idCategoria and descripcion are filled, and the salary fields keep their
            // defaults. With esCombo true, a placeholder with idCategoria -1 goes first, so two
            // table rows give three entries with the placeholder at index 0.
            var lista = new List<Categoria>();
            var data = ExecuteReader(select.ToString());
            if(esCombo)
            {
                lista.Add(new Categoria() { idCategoria=-1, descripcion="SELECCIONE..."});
            }
            if (data.Rows.Count > 0)
            {
                foreach (DataRow row in data.Rows)
                {
                    lista.Add(new Categoria()
                    {
                        idCategoria = int.Parse(row["idCategoria"].ToString()),
                        descripcion = row["descripcion"].ToString()
                    });
                }
            }
            return lista;
        }

        public IEnumerable<Categoria> entityList()
        {
            // Runs the same select as catalogo but also parses both salary columns with
            // decimal.Parse, so a NULL salary (empty text) throws. An empty table gives an empty
            // list.
            var data = ExecuteReader(select.ToString());
            var list = new List<Categoria>();
            if (data.Rows.Count > 0)
            {
                foreach (DataRow row in data.Rows)
                {
                    list.Add(new Categoria()
                    {
                        idCategoria = int.Parse(row["idCategoria"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        sueldoMinimo = decimal.Parse(row["sueldoMinimo"].ToString()),
                        sueldoMaximo = decimal.Parse(row["sueldoMaximo"].ToString()),
                    });
                }
            }
            return list;
        }

        public long entityAdd(Categoria entity, TipoConexion tipoConexion)
        {
            // The id comes from the caller and is not generated here, so it must be unique in the
            // table. The result is whatever ExecuteNonQuery reports for the insert.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCategoria", entity.idCategoria));
            parameters.Add(new MySqlParameter("@descripcion", entity.descripcion));
            parameters.Add(new MySqlParameter("@sueldoMinimo", entity.sueldoMinimo));
            parameters.Add(new MySqlParameter("@sueldoMaximo", entity.sueldoMaximo));
            return ExecuteNonQuery(insert.ToString(), tipoConexion);
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new System.NotSupportedException();
        }

        public long entityUpdate(Categoria entity, TipoConexion tipoConexion)
        {
            // Matches the row by idCategoria and overwrites the other three columns. It uses the
            // same placeholder names as entityAdd, so the parameter list is built the same way.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCategoria", entity.idCategoria));
            parameters.Add(new MySqlParameter("@descripcion", entity.descripcion));
            parameters.Add(new MySqlParameter("@sueldoMinimo", entity.sueldoMinimo));
            parameters.Add(new MySqlParameter("@sueldoMaximo", entity.sueldoMaximo));
            return ExecuteNonQuery(update.ToString(), tipoConexion);
        }
    }
}
