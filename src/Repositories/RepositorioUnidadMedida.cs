/*
 * Reads and adds unidad de medida rows, each with a key, a name, a description and a numeric
 * symbol. catalogo builds a list for selection controls whose text joins the key and the
 * description, while entityList returns every column as read. entityAdd replaces the inherited
 * parameters list with the four insert values, then passes the fixed SQL text to ExecuteNonQuery
 * and returns its value. Updating and removing are not supported, and both throw.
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
    public class RepositorioUnidadMedida : RepositorioMaestro, IRepositorioUnidadMedida
    {
        private StringBuilder insert;
        private StringBuilder select;

        public RepositorioUnidadMedida()
        {
            // idUnidadMedida is absent from the insert, and no update statement exists, so only
            // new rows are written.
            insert = new StringBuilder(string.Format("insert into {0} (claveUnidadMedida, nombre, descripcion, simbolo) values (@claveUnidadMedida, @nombre, @descripcion, @simbolo)", Tablas.UNIDAD_MEDIDA));
            select = new StringBuilder(string.Format("select idUnidadMedida, claveUnidadMedida, nombre, descripcion, simbolo from {0}", Tablas.UNIDAD_MEDIDA));
        }

        public IEnumerable<UnidadMedida> catalogo(bool esCombo)
        {
            List<UnidadMedida> lsUnidadMedida = new List<UnidadMedida>();

            DataTable resultado = this.ExecuteReader(select.ToString(), TipoConexion.Normal);

            if (esCombo)
            {
                // The prompt entry with id -1 comes before any data row, so with an empty table
                // the combo still gets one item.
                lsUnidadMedida.Add(new UnidadMedida { idUnidadMedida = -1, descripcion = "SELECCIONE..." });
            }

            if (resultado.Rows.Count > 0)
            {
                foreach (DataRow da in resultado.Rows)
                {
                    // The display text joins key and description: a row with key KG and
                    // description KILOGRAMO shows as "[KG] - KILOGRAMO". The original description
                    // is not kept on these items.
                    lsUnidadMedida.Add(new UnidadMedida
                    {
                        idUnidadMedida = int.Parse(da["idUnidadMedida"].ToString()),
                        descripcion = "[" + da["claveUnidadMedida"].ToString() +"] - "+ da["descripcion"].ToString()
                    });
                }
            }

            return lsUnidadMedida;
        }

        public long entityAdd(UnidadMedida unidadMedida, TipoConexion tipoConexion)
        {
            long idResult = 0;

            // A fresh list keeps parameters from any earlier call on this instance out of the
            // insert.
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@claveUnidadMedida", unidadMedida.claveUnidadMedida));
            parameters.Add(new MySqlParameter("@nombre", unidadMedida.nombre));
            parameters.Add(new MySqlParameter("@descripcion", unidadMedida.descripcion));
            parameters.Add(new MySqlParameter("@simbolo", unidadMedida.simbolo));

            // idResult starts at 0 but always takes ExecuteNonQuery's result, which the method
            // returns unchanged.
            idResult = ExecuteNonQuery(insert.ToString(), tipoConexion);

            return idResult;
        }

        public IEnumerable<UnidadMedida> entityList()
        {
            DataTable resultado = this.ExecuteReader(select.ToString(), TipoConexion.Normal);
            List<UnidadMedida> lsUnidadMedida = new List<UnidadMedida>();

            if (resultado.Rows.Count > 0)
            {
                foreach (DataRow r in resultado.Rows)
                {
                    // simbolo is parsed as an int, so a NULL or non-numeric cell throws
                    // FormatException and stops the whole listing.
                    lsUnidadMedida.Add(new UnidadMedida
                    {
                        idUnidadMedida = int.Parse(r["idUnidadMedida"].ToString()),
                        claveUnidadMedida = r["claveUnidadMedida"].ToString(),
                        nombre = r["nombre"].ToString(),
                        descripcion = r["descripcion"].ToString(),
                        simbolo = int.Parse(r["simbolo"].ToString())
                    });
                }
            }

            return lsUnidadMedida;
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            // Units can't be removed through this repository; every call throws.
            throw new System.NotSupportedException();
        }

        public long entityUpdate(UnidadMedida entity, TipoConexion tipoConexion)
        {
            // Updating is not offered either; every call throws, so existing rows can't be changed
            // through this class.
            throw new System.NotSupportedException();
        }
    }
}
