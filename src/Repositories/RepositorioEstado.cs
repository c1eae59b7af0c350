/*
 * Reads the state catalog from MySQL, either every state or those of one country, and single
 * states by id, using statements built once in the constructor and the inherited query helpers.
 * Catalog calls can put a SELECCIONE... entry with id -1 first for combo boxes. Adding, listing,
 * removing and updating through the generic repository interface are not supported.
 */
using Common.Catalogs;
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioEstado : RepositorioMaestro, IRepositorioEstado
    {
        #region DECLARACIONES
        /// <summary>
        /// SENTENCIA SELECT PARA BUSCAR UN REGISTRO
        /// </summary>
        private String selectCatalogoEstados;
        /// <summary>
        /// SENTENCIA SELECT PARA BUSCAR UN REGISTRO
        /// </summary>
        private String selectCatalogoEstadosParametros;
        /// <summary>
        /// SENTENCIA SELECT PARA BUSCAR UN REGISTRO
        /// </summary>
        private StringBuilder selectEstadoPorId;
        #endregion

        #region CONTRUCTORES
        /// <summary>
        /// CONSTRUCTOR QUE INICIALIZA SENTENCIAS
        /// </summary>
        public RepositorioEstado()
        {
            //Sentencia para seleccionar los estados
            selectCatalogoEstados = String.Format("select idEstado, descripcion from {0} order by descripcion", Tablas.ESTADO);
            //Sentencia para seleccionar los estados por país
            selectCatalogoEstadosParametros = String.Format("select idEstado, descripcion from {0} where idPais=@idPais order by descripcion", Tablas.ESTADO);
            //Sentencia para seleccionar el estado por id
            selectEstadoPorId = new StringBuilder(String.Format("select idEstado,descripcion,idPais,estatus from {0} where idEstado=@idEstado", Tablas.ESTADO));
        }
        #endregion

        #region METODOS
        /// <summary>
        /// MÉTODO QUE OBTIENE EL CATÁLOGO DE ESTADOS
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CatalogoEstado> catalogo()
        {
            // Passing 0 as idPais selects every state, and no placeholder is added.
            return catalogo(0, false);
        }   
        /// <summary>
        /// MÉTODO QUE OBTIENE EL CATÁLOGO DE ESTADOS POR PAÍS
        /// </summary>
        /// <param name="idPais">NÚMERO DE PAÍS</param>
        /// <returns></returns>
        public IEnumerable<CatalogoEstado> catalogo(int idPais, Boolean esCombo)
        {
            List<CatalogoEstado> catalogoEstados = new List<CatalogoEstado>();
            // Starts as an empty table so that the -1 case, which runs no query, still ends with
            // an empty result.
            DataTable dataTable = new System.Data.DataTable();
            // idPais 0 means every state ordered by description, -1 (the id the placeholder
            // entries use) skips the query, and any other value filters by country; for example,
            // catalogo(-1, true) returns only the SELECCIONE... entry.
            if (idPais == 0)
            {
                dataTable = this.ExecuteReader(selectCatalogoEstados);
            }
            else
            {
                if(idPais != -1)
                {
                    parameters = new List<MySqlParameter>();
                    parameters.Add(new MySqlParameter("@idPais", idPais));
                    // Runs on the helper's default connection, since no tipoConexion is given.
                    dataTable = this.ExecuteReaderParameters(selectCatalogoEstadosParametros);
                }
            }
            if (esCombo)
            {
                // The placeholder is added before the rows, so it is always first.
                catalogoEstados.Add(new CatalogoEstado() { idEstado = -1, descripcion = "SELECCIONE..." });
            }
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    catalogoEstados.Add(new CatalogoEstado() {
                        idEstado = Int32.Parse(dataRow["idEstado"].ToString()), descripcion = dataRow["descripcion"].ToString()
                    });
                }
            }
            

            return catalogoEstados;
        }
        /// <summary>
        /// MÉTODO QUE OBTIENE UN ESTADO POR ID
        /// </summary>
        /// <param name="idEstado"></param>
        /// <returns></returns>
        public Estado estadoPorId(int idEstado)
        {
            // Null is returned when no state has that id.
            Estado estado = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEstado", idEstado));
            DataTable dataTable = this.ExecuteReaderParameters(selectEstadoPorId.ToString());
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataRow dataRow = dataTable.Rows[0];
                // estatus is cast from its integer to EstatusEntidad, and the country holds only
                // its id.
                estado = new Estado() {
                    idEstado = Int32.Parse(dataRow["idEstado"].ToString()),
                    descripcion = dataRow["descripcion"].ToString(),
                    pais = new Pais() { idPais = Int32.Parse(dataRow["idPais"].ToString()) },
                    estatus = (EstatusEntidad)Int32.Parse(dataRow["estatus"].ToString())
                };
            }
            return estado;   
        }
        #endregion

        /// <summary>
        /// This and the other three generic operations below throw NotSupportedException.
        /// </summary>
        public long entityAdd(Estado entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Estado> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(Estado entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
