/*
 * Reads and writes sublinea rows, each with a description and an estatus stored as a number and
 * read back as EstatusEntidad. catalogo builds a short list for selection controls that carries
 * only id and description, while entityList also fills estatus. entityAdd and entityUpdate replace
 * the inherited parameters list with values matching the @ placeholders, then pass the statement
 * to ExecuteNonQuery and return its result unchanged. The SQL text is set once per instance in the
 * constructor and read with ToString on each call.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Common.Entities;
using DataAccess.Contracts;
using Common.ValueObjects;
using Common.Objetos;
using MySql.Data.MySqlClient;

namespace DataAccess.Repositories
{
    public class RepositorioSublinea : RepositorioMaestro, IRepositorioSublinea
    {
        private StringBuilder insert;
        private StringBuilder select;
        private StringBuilder update;

        public RepositorioSublinea()
        {
            // Insert and update both write estatus next to descripcion; idSublinea appears only in
            // the update, as its WHERE key.
            insert = new StringBuilder(string.Format("insert into {0} (descripcion, estatus) values (@descripcion, @estatus)", Tablas.SUBLINEA));
            select = new StringBuilder(string.Format("select idSublinea, descripcion, estatus from {0}", Tablas.SUBLINEA));
            update = new StringBuilder(string.Format("update {0} set descripcion=@descripcion, estatus=@estatus where idSublinea=@idSublinea", Tablas.SUBLINEA));
        }

        public IEnumerable<Sublinea> catalogo(bool esCombo)
        {
            List<Sublinea> lsSublinea = new List<Sublinea>();

            DataTable resultado = this.ExecuteReader(select.ToString(), TipoConexion.Normal);

            if (esCombo)
            {
                // The prompt entry with id -1 is added before any data row, so with an empty table
                // the combo still gets one item.
                lsSublinea.Add(new Sublinea { idSublinea = -1, descripcion = "SELECCIONE..." });
            }

            if (resultado.Rows.Count > 0)
            {
                foreach (DataRow da in resultado.Rows)
                {
                    // Only id and description are copied, so combo items leave estatus at its
                    // default even though the select reads it.
                    lsSublinea.Add(new Sublinea
                    {
                        idSublinea = int.Parse(da["idSublinea"].ToString()),
                        descripcion = da["descripcion"].ToString()
                    });
                }

                return lsSublinea;
            }


            return lsSublinea;
        }

        public long entityAdd(Sublinea sublinea, TipoConexion tipoConexion)
        {
            long idResult = 0;

            // Replacing the list drops parameters from any earlier call on this instance.
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@descripcion", sublinea.descripcion));
            parameters.Add(new MySqlParameter("@estatus", sublinea.estatus));

            // idResult starts at 0 but is always overwritten, so the caller gets whatever
            // ExecuteNonQuery returns.
            idResult = ExecuteNonQuery(insert.ToString(), tipoConexion);

            return idResult;
        }

        public IEnumerable<Sublinea> entityList()
        {
            DataTable resultado = this.ExecuteReader(select.ToString(), TipoConexion.Normal);
            List<Sublinea> lsSublinea = new List<Sublinea>();

            if (resultado.Rows.Count > 0)
            {
                foreach (DataRow r in resultado.Rows)
                {
                    // The cast accepts any integer, even one with no matching EstatusEntidad
                    // member; a cell holding 1 becomes (EstatusEntidad)1.
                    lsSublinea.Add(new Sublinea
                    {
                        idSublinea = int.Parse(r["idSublinea"].ToString()),
                        descripcion = r["descripcion"].ToString(),
                        estatus = (EstatusEntidad)int.Parse(r["estatus"].ToString())
                    });
                }
            }

            return lsSublinea;
        }

        public long entityUpdate(Sublinea sublinea, TipoConexion tipoConexion)
        {
            long idResult = 0;

            parameters = new List<MySqlParameter>();

            // @idSublinea picks the row to change; descripcion and estatus are overwritten
            // together.
            parameters.Add(new MySqlParameter("@idSublinea", sublinea.idSublinea));
            parameters.Add(new MySqlParameter("@descripcion", sublinea.descripcion));
            parameters.Add(new MySqlParameter("@estatus", sublinea.estatus));

            idResult = ExecuteNonQuery(update.ToString(), tipoConexion);

            return idResult;
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            // Removing a sublinea is not offered; every call throws.
            throw new System.NotSupportedException();
        }
    }
}
