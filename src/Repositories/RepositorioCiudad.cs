/*
 * Reads and writes cities in MySQL. It provides a list filtered by state, a lookup by id, and
 * insert and update statements built once in the constructor. Parameter values go through the
 * inherited parameters field, which each method replaces before its execute call. Descriptions are
 * upper-cased before they are saved. Listing all cities and removing one throw
 * NotSupportedException.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using Common.Querys;
using System.Text;
using Common.Objetos;
using static Common.Objetos.Tablas;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Clase que contiene los metodos de la entidad Ciudad
    /// </summary>
    public class RepositorioCiudad :RepositorioMaestro, IRepositorioCiudad
    {
        #region SQL
        StringBuilder insert;
        StringBuilder update;
        StringBuilder selectCiudadPorId;
        #endregion

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public RepositorioCiudad()
        {
            //INSERT
            insert = new StringBuilder(
               string.Format(
                   "insert into {0} (descripcion,idEstado,estatus) values (@descripcion,@idEstado,@estatus)",
                   CIUDAD)
               );

            //UPDATE
            update = new StringBuilder(
               string.Format(
                   "update {0} set descripcion=@descripcion, idEstado=@idEstado, estatus=@estatus where idCiudad=@idCiudad",
                   CIUDAD)
               );

            //SELECT
            selectCiudadPorId = new StringBuilder(
               string.Format(
                   "select idCiudad, descripcion, idEstado, estatus from {0} where idCiudad=@idCiudad",
                   CIUDAD)
               );
        }

        /// <summary>
        /// Delegates with idEstado 0 and no placeholder.
        /// </summary>
        public IEnumerable<Ciudad> catalogo()
        {
            return catalogo(0, false);
        }


        public IEnumerable<Ciudad> catalogo(int idEstado, bool esCombo)
        {
            List<Ciudad> lista = new List<Ciudad>();
            DataTable dt = new DataTable();
            // An idEstado of -1 skips the database entirely, so the result is only the placeholder
            // when esCombo is true, and otherwise an empty list.
            if(idEstado != -1)
            {
                parameters = new List<MySqlParameter>();
                parameters.Add(new MySqlParameter("@idEstado", idEstado));
                // The state id is both added as @idEstado and passed to listaCiudades. Rows must
                // provide idCiudad, descripcion, estatus, idEstado and estado columns for the
                // mapping below.
                dt = ExecuteReaderParameters(new ConsultaMunicipio().listaCiudades(idEstado).ToString(), TipoConexion.NoAsignada);
            }           

            if (esCombo)
            {
                // The placeholder has idCiudad -1 and a state with id 0 and an empty name; its
                // estatus is left at the default.
                lista.Add(
                    new Ciudad()
                    {
                        idCiudad = -1,
                        descripcion = "SELECCIONE...",
                        estado = new Estado()
                        {
                            idEstado = 0,
                            descripcion = ""
                        }
                    });
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    lista.Add(new Ciudad()
                    {
                        idCiudad = int.Parse(row["idCiudad"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString()),
                        estado = new Estado
                        {
                            idEstado = int.Parse(row["idEstado"].ToString()),
                            descripcion = row["estado"].ToString()
                        }
                    });
                }
            }
            return lista;
        }

        #region IRepositorioCiudad
        /// <summary>
        /// Upper-cases the description before the insert; a null descripcion or estado throws
        /// NullReferenceException. Returns ExecuteNonQuery's result unchanged.
        /// </summary>
        public long entityAdd(Ciudad ciudad, TipoConexion tipoConexion)
        {
            long idResultado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@descripcion", ciudad.descripcion.ToUpper()));
            parameters.Add(new MySqlParameter("@idEstado", ciudad.estado.idEstado));
            parameters.Add(new MySqlParameter("@estatus", ciudad.estatus));
            idResultado = ExecuteNonQuery(insert.ToString(), tipoConexion);
            return idResultado;
        }

        /// <summary>
        /// Rewrites descripcion, state and estatus of the row matching idCiudad; it follows the
        /// same upper-casing and null rules as the insert.
        /// </summary>
        public long entityUpdate(Ciudad ciudad, TipoConexion tipoConexion)
        {
            long idResultado = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCiudad", ciudad.idCiudad));
            parameters.Add(new MySqlParameter("@descripcion", ciudad.descripcion.ToUpper()));
            parameters.Add(new MySqlParameter("@idEstado", ciudad.estado.idEstado));
            parameters.Add(new MySqlParameter("@estatus", ciudad.estatus));
            idResultado = ExecuteNonQuery(update.ToString(), tipoConexion);
            return idResultado;
        }
        #endregion


        /// <summary>
        /// Returns null when no row matches; the Estado it builds holds only the id, not the
        /// state's name.
        /// </summary>
        public Ciudad ciudadPorId(int idCiudad)
        {
            Ciudad ciudad = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCiudad", idCiudad));
            DataTable dt = ExecuteReaderParameters(selectCiudadPorId.ToString(), TipoConexion.NoAsignada);

            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                ciudad = new Ciudad()
                {
                    idCiudad = int.Parse(row["idCiudad"].ToString()),
                    descripcion = row["descripcion"].ToString(),
                    estado = new Estado() { idEstado = int.Parse(row["idEstado"].ToString()) },
                    estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString()),
                };
            }
            return ciudad;
        }

        /// <summary>
        /// Listing all cities and removing one are not supported; both throw NotSupportedException.
        /// </summary>
        public IEnumerable<Ciudad> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
