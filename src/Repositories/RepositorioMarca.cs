/*
 * Stores and lists Marca rows in MySQL through three statements built once in the constructor and
 * the inherited query helpers. catalogo and entityList read the same unfiltered select: the first
 * builds a combo list with an optional SELECCIONE... entry and no estatus, and the second includes
 * estatus. Adds and updates bind descripcion and estatus and return ExecuteNonQuery's result.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioMarca : RepositorioMaestro, IRepositorioMarca
    {
        #region DECLARACIONES
        /// <summary>
        /// SENTENCIA INSERT
        /// </summary>
        private StringBuilder insert;
        /// <summary>
        /// SENTENCIA SELECT PARA BUSCAR UN REGISTRO
        /// </summary>
        private StringBuilder select;
        /// <summary>
        /// SENTENCIA UPDATE
        /// </summary>
        private StringBuilder update;
        #endregion

        #region CONSTRUCTORES
        /// <summary>
        /// CONSTRUCTOR QUE INICIALIZA SENTENCIAS
        /// </summary>
        public RepositorioMarca()
        {
            //Sentencia para insert
            insert = new StringBuilder(string.Format("insert into {0} (descripcion, estatus) values (@descripcion, @estatus)", Tablas.MARCA));
            //Sentencia para seleccionar las marcas
            select = new StringBuilder(string.Format("select idMarca, descripcion, estatus from {0}", Tablas.MARCA));
            //Sentencia para actualizar
            update = new StringBuilder(string.Format("update {0} set descripcion=@descripcion, estatus=@estatus where idMarca=@idMarca", Tablas.MARCA));
        }
        #endregion

        public IEnumerable<Marca> catalogo(Boolean esCombo)
        {
            // The select has no filter or ordering, so every brand is returned whatever its
            // estatus, in the order the database gives.
            DataTable dataTable = this.ExecuteReader(select.ToString());
            List<Marca> marcas = new List<Marca>();
            if (esCombo)
            {
                // The placeholder with id -1 is placed first when esCombo is true.
                marcas.Add(new Marca() { idMarca = -1, descripcion = "SELECCIONE..." });
            }
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // estatus is not mapped in this combo list.
                    marcas.Add(new Marca()
                    {
                        idMarca = Int32.Parse(dataRow["idMarca"].ToString()),
                        descripcion = dataRow["descripcion"].ToString()
                    });
                }
            }
            return marcas;
        }

        public long entityAdd(Marca marca, TipoConexion tipoConexion)
        {
            long idRegistro = 0;
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@descripcion", marca.descripcion));
            parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@estatus", marca.estatus));
            // ExecuteNonQuery's result is returned as it is; no generated idMarca is read back
            // after the insert.
            idRegistro = this.ExecuteNonQuery(insert.ToString(), tipoConexion);
            return idRegistro;
        }

        public IEnumerable<Marca> entityList()
        {
            DataTable dataTable = this.ExecuteReader(select.ToString());
            List<Marca> modelos = new List<Marca>();
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // Unlike catalogo, this maps estatus by casting the integer column to
                    // EstatusEntidad.
                    modelos.Add(new Marca()
                    {
                        idMarca = Int32.Parse(dataRow["idMarca"].ToString()),
                        descripcion = dataRow["descripcion"].ToString(),
                        estatus = (EstatusEntidad)Int32.Parse(dataRow["estatus"].ToString())
                    });
                }
            }
            return modelos;
        }

        public long entityUpdate(Marca marca, TipoConexion tipoConexion)
        {
            long idRegistro = 0;
            parameters = new List<MySql.Data.MySqlClient.MySqlParameter>();
            parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@idMarca", marca.idMarca));
            parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@descripcion", marca.descripcion));
            parameters.Add(new MySql.Data.MySqlClient.MySqlParameter("@estatus", marca.estatus));
            // The update matches on idMarca and returns ExecuteNonQuery's result rather than the
            // id.
            idRegistro = this.ExecuteNonQuery(update.ToString(), tipoConexion);
            return idRegistro;
        }

        /// <summary>
        /// Removing a brand is not supported and throws.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
