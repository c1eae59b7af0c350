/*
 * Maps rows of the puesto table to Puesto objects and writes new or changed rows, using SQL text
 * fixed in the constructor. Reads run through the inherited ExecuteReader and come back as a
 * DataTable, which is walked row by row into a list. Writes first replace the inherited parameters
 * list with values named after the @ placeholders, then run the statement through ExecuteNonQuery.
 * Because parameters is instance state, each write must fill it right before its own execute call.
 */
using System;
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
    public class RepositorioPuesto : RepositorioMaestro, IRepositorioPuesto
    {
        private StringBuilder insert;
        private StringBuilder select;
        private StringBuilder update;

        public RepositorioPuesto()
        {
            // Values reach the SQL only through @ placeholders and the table name comes from
            // Tablas, so the same text is reused on every call.
            insert = new StringBuilder(string.Format("insert into {0} (descripcion) values (@descripcion)", Tablas.PUESTO));
            select = new StringBuilder(string.Format("select idPuesto, descripcion from {0}", Tablas.PUESTO));
            update = new StringBuilder(string.Format("update {0} set descripcion=@descripcion where idPuesto=@idPuesto", Tablas.PUESTO));
        }

        public IEnumerable<Puesto> catalogo(bool esCombo)
        {
            List<Puesto> lsPuesto = new List<Puesto>();

            DataTable resultado = this.ExecuteReader(select.ToString(), TipoConexion.Normal);

            if (esCombo)
            {
                // A prompt entry with id -1 goes in first, so a combo box opens on it; even with
                // an empty table the list holds this one item.
                lsPuesto.Add(new Puesto { idPuesto = -1, descripcion = "SELECCIONE..." });
            }

            if (resultado.Rows.Count > 0)
            {
                foreach (DataRow da in resultado.Rows)
                {
                    // int.Parse reads the cell's text, and a NULL cell prints as an empty string,
                    // so a NULL idPuesto throws FormatException.
                    lsPuesto.Add(new Puesto
                    {
                        idPuesto = int.Parse(da["idPuesto"].ToString()),
                        descripcion = da["descripcion"].ToString()
                    });
                }
            }

            return lsPuesto;
        }

        public IEnumerable<Puesto> entityList()
        {
            DataTable resultado = this.ExecuteReader(select.ToString(), TipoConexion.Normal);
            List<Puesto> lstPuesto = new List<Puesto>();

            if (resultado.Rows.Count > 0)
            {
                foreach (DataRow r in resultado.Rows)
                {
                    lstPuesto.Add(new Puesto
                    {
                        idPuesto = int.Parse(r["idPuesto"].ToString()),
                        descripcion = r["descripcion"].ToString()
                    });
                }
            }

            return lstPuesto;
        }

        public long entityAdd(Puesto entity, TipoConexion tipoConexion)
        {
            // A fresh list drops any parameters left on this instance by an earlier call; only
            // @descripcion is bound because the insert does not name idPuesto.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@descripcion", entity.descripcion));
            return this.ExecuteNonQuery(insert.ToString(), tipoConexion);
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            // Rows can't be removed through this repository; every call throws.
            throw new NotSupportedException();
        }

        public long entityUpdate(Puesto entity, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            // @idPuesto only picks the row in the WHERE clause; the id itself is not changed.
            parameters.Add(new MySqlParameter("@idPuesto", entity.idPuesto));
            parameters.Add(new MySqlParameter("@descripcion", entity.descripcion));
            return this.ExecuteNonQuery(update.ToString(), tipoConexion);
        }
    }
}
