/*
 * Reads and writes unidad de compra rows, each with a description and an estatus kept as a number
 * and surfaced as EstatusEntidad. catalogo serves selection controls with id and description only,
 * optionally led by a prompt item, while entityList also maps estatus. entityAdd and entityUpdate
 * each replace the inherited parameters list with values named after the @ placeholders, then pass
 * the fixed SQL text to ExecuteNonQuery and return its value unchanged. Removal is not supported.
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
    public class RepositorioUnidadCompra : RepositorioMaestro, IRepositorioUnidadCompra
    {
        private StringBuilder insert;
        private StringBuilder select;
        private StringBuilder update;

        public RepositorioUnidadCompra()
        {
            // idUnidadCompra is absent from the insert and appears in the update only as the WHERE
            // key, so callers can't change it through these statements.
            insert = new StringBuilder(string.Format("insert into {0} (descripcion, estatus) values (@descripcion, @estatus)", Tablas.UNIDAD_COMPRA));
            select = new StringBuilder(string.Format("select idUnidadCompra, descripcion, estatus from {0}", Tablas.UNIDAD_COMPRA));
            update = new StringBuilder(string.Format("update {0} set descripcion=@descripcion, estatus=@estatus where idUnidadCompra=@idUnidadCompra", Tablas.UNIDAD_COMPRA));
        }

        public IEnumerable<UnidadCompra> catalogo(bool esCombo)
        {
            List<UnidadCompra> lsUnidadCompra = new List<UnidadCompra>();

            DataTable resultado = this.ExecuteReader(select.ToString(), TipoConexion.Normal);

            if (esCombo)
            {
                // With esCombo the prompt entry (id -1) leads the list, so an empty table still
                // yields one item; without esCombo an empty table yields an empty list.
                lsUnidadCompra.Add(new UnidadCompra { idUnidadCompra = -1, descripcion = "SELECCIONE..." });
            }

            if (resultado.Rows.Count > 0)
            {
                foreach (DataRow da in resultado.Rows)
                {
                    // estatus is not copied here, so combo items keep its default even though the
                    // select reads the column.
                    lsUnidadCompra.Add(new UnidadCompra
                    {
                        idUnidadCompra = int.Parse(da["idUnidadCompra"].ToString()),
                        descripcion = da["descripcion"].ToString()
                    });
                }

                return lsUnidadCompra;
            }


            return lsUnidadCompra;
        }

        public long entityAdd(UnidadCompra unidadCompra, TipoConexion tipoConexion)
        {
            long idResult = 0;

            // A fresh list keeps parameters from any earlier call on this instance out of the
            // insert.
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@descripcion", unidadCompra.descripcion));
            parameters.Add(new MySqlParameter("@estatus", unidadCompra.estatus));

            // The caller receives ExecuteNonQuery's result as a long; the starting 0 is always
            // overwritten.
            idResult = ExecuteNonQuery(insert.ToString(), tipoConexion);

            return idResult;
        }

        public IEnumerable<UnidadCompra> entityList()
        {
            DataTable resultado = this.ExecuteReader(select.ToString(), TipoConexion.Normal);
            List<UnidadCompra> lsUnidadCompra = new List<UnidadCompra>();

            if (resultado.Rows.Count > 0)
            {
                foreach (DataRow r in resultado.Rows)
                {
                    // The estatus cell's text is parsed as an int and cast, so a NULL cell (empty
                    // text) throws FormatException, and any integer passes the cast.
                    lsUnidadCompra.Add(new UnidadCompra
                    {
                        idUnidadCompra = int.Parse(r["idUnidadCompra"].ToString()),
                        descripcion = r["descripcion"].ToString(),
                        estatus = (EstatusEntidad)int.Parse(r["estatus"].ToString())
                    });
                }
            }

            return lsUnidadCompra;
        }

        public long entityUpdate(UnidadCompra unidadCompra, TipoConexion tipoConexion)
        {
            long idResult = 0;

            parameters = new List<MySqlParameter>();

            // @idUnidadCompra picks the row; descripcion and estatus are both overwritten, so the
            // entity must carry current values for both.
            parameters.Add(new MySqlParameter("@idUnidadCompra", unidadCompra.idUnidadCompra));
            parameters.Add(new MySqlParameter("@descripcion", unidadCompra.descripcion));
            parameters.Add(new MySqlParameter("@estatus", unidadCompra.estatus));

            idResult = ExecuteNonQuery(update.ToString(), tipoConexion);

            return idResult;
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            // Removing a purchase unit is not offered; every call throws.
            throw new System.NotSupportedException();
        }
    }
}
