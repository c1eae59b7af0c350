/*
 * Reads and writes municipality rows in a MySQL table through helpers inherited from
 * RepositorioMaestro. The constructor builds the insert, update and by-id select SQL once. Each
 * method then replaces the inherited parameters list with its own values and passes only the SQL
 * text and a connection type to ExecuteNonQuery or ExecuteReaderParameters. Bound values therefore
 * reach the command through that shared field, so calls on one instance must not interleave. Reads
 * turn DataTable rows into CatalogoMunicipio or Municipio objects by parsing each column's text.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Common;
using Common.Entities;
using Common.ValueObjects;
using Common.Catalogs;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using Common.Querys;

#endregion Usings

namespace DataAccess.Repositories
{
    public class RepositorioMunicipio : RepositorioMaestro, IRepositorioMunicipio
    {

        #region Atributos

        private StringBuilder insert;

        private StringBuilder update;

        private StringBuilder selectMunicipioPorId;

        #endregion Atributos

        #region Constructor

        public RepositorioMunicipio()
        {
            // The table name is filled in here, at construction. Column values stay as @
            // placeholders and are bound later from the parameters list.
            this.insert = new StringBuilder(string.Format("insert into {0} (descripcion,idEstado,estatus) values (@descripcion,@idEstado,@estatus)", Common.Objetos.Tablas.MUNICIPIO));
            this.update = new StringBuilder(string.Format("update {0} set descripcion=@descripcion, idEstado=@idEstado, estatus=@estatus where idMunicipio=@idMunicipio", Common.Objetos.Tablas.MUNICIPIO));
            this.selectMunicipioPorId = new StringBuilder(string.Format("select idMunicipio, descripcion, idEstado, estatus from {0} where idMunicipio=@idMunicipio", Common.Objetos.Tablas.MUNICIPIO));
        }

        #endregion Constructor

        #region Métodos

        public IEnumerable<CatalogoMunicipio> catalogo()
        {
            // This passes 0 rather than -1, so the state-filtered query still runs with idEstado
            // 0, and no placeholder row is added.
            return this.catalogo(0, false);
        }

        /// <summary>
        /// Retorna la lista de municipios
        /// </summary>
        /// <param name="idEstado">El id del estado</param>
        /// <returns>Lista de municipios</returns>
        public IEnumerable<CatalogoMunicipio> catalogo(int idEstado, bool esCombo)
        {
            List<CatalogoMunicipio> lista = new List<CatalogoMunicipio>();

            DataTable tabla = new DataTable();

            // -1 means no state was chosen, the same id the placeholder row uses. With -1 no query
            // runs, tabla stays an empty DataTable, and the result holds at most the placeholder.
            if (idEstado != -1)
            {
                // idEstado is bound as @idEstado and is also handed to listaMunicipios, which
                // builds the query text.
                this.parameters = new List<MySqlParameter>();
                this.parameters.Add(new MySqlParameter("@idEstado", idEstado));

                tabla = ExecuteReaderParameters(new ConsultaMunicipio().listaMunicipios(idEstado).ToString(), TipoConexion.TransaccionNo);
            }

            // The placeholder is added before any data rows, so it comes first. With idEstado -1
            // and esCombo true, the result is exactly that one entry.
            if (esCombo)
            {
                lista.Add(new CatalogoMunicipio()
                {
                    idMunicipio = -1,
                    descripcion = "SELECCIONE..."
                });
            }
            if (tabla != null && tabla.Rows.Count > 0)
            {
                foreach (DataRow row in tabla.Rows)
                {
                    // Every column is read as text and parsed. A null or non-numeric idMunicipio,
                    // idEstado or estatus makes int.Parse throw, and the query result must include
                    // an estado column.
                    lista.Add(new CatalogoMunicipio()
                    {
                        idMunicipio = int.Parse(row["idMunicipio"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        idEstado = int.Parse(row["idEstado"].ToString()),
                        estado = row["estado"].ToString(),
                        estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString())
                    });
                }
            }

            return lista;
        }

        /// <summary>
        /// Agrega un municipio
        /// </summary>
        /// <param name="municipio">Municipio que se agrega</param>
        /// <param name="tipoConexion">Si la operación es en una transacción o no</param>
        /// <returns> Número de registros agregados </returns>
        public long entityAdd(Municipio municipio, TipoConexion tipoConexion)
        {
            long recordsAdded = 0;
            this.parameters = new List<MySqlParameter>();
            // descripcion is stored upper-cased, so a null description throws before any SQL runs.
            // municipio.estado must also be set, because its idEstado is stored.
            this.parameters.Add(new MySqlParameter("@descripcion", municipio.descripcion.ToUpper()));
            this.parameters.Add(new MySqlParameter("@idEstado", municipio.estado.idEstado));
            this.parameters.Add(new MySqlParameter("@estatus", municipio.estatus));
            // The return value is the count reported by ExecuteNonQuery, widened to long. It is
            // not the new idMunicipio.
            recordsAdded = ExecuteNonQuery(this.insert.ToString(), tipoConexion);
            return recordsAdded;
        }

        /// <summary>
        /// Actualiza un municipio
        /// </summary>
        /// <param name="municipio">Municipio que se actualiza</param>
        /// <param name="tipoConexion">Si la operación es en una transacción o no</param>
        /// <returns> Número de registros actualizados </returns>
        public long entityUpdate(Municipio municipio, TipoConexion tipoConexion)
        {
            long recordsAdded = 0;
            this.parameters = new List<MySqlParameter>();
            // The row is matched by idMunicipio. If no row has that id, nothing changes and the
            // returned count is 0.
            this.parameters.Add(new MySqlParameter("@idMunicipio", municipio.idMunicipio));
            this.parameters.Add(new MySqlParameter("@descripcion", municipio.descripcion.ToUpper()));
            this.parameters.Add(new MySqlParameter("@idEstado", municipio.estado.idEstado));
            this.parameters.Add(new MySqlParameter("@estatus", municipio.estatus));
            recordsAdded = ExecuteNonQuery(this.update.ToString(), tipoConexion);
            return recordsAdded;
        }

        /// <summary>
        /// Obtiene un municipio por su ID
        /// </summary>
        /// <param name="idMunicipio">El ID del municipio</param>
        /// <returns>El municipio con el ID especificado</returns>
        public Municipio municipioPorId(int idMunicipio)
        {
            Municipio municipio = null;
            this.parameters = new List<MySqlParameter>();
            this.parameters.Add(new MySqlParameter("@idMunicipio", idMunicipio));
            // This read always runs with TransaccionNo, whatever connection the caller may be
            // using elsewhere.
            DataTable tabla = ExecuteReaderParameters(this.selectMunicipioPorId.ToString(), TipoConexion.TransaccionNo);

            if (tabla != null && tabla.Rows.Count > 0)
            {
                // Only the first row is used; the query filters on idMunicipio.
                DataRow row = tabla.Rows[0];

                // estado is filled with only its id, and its other fields stay at defaults. The
                // method returns null when no row matches.
                municipio = new Municipio()
                {
                    idMunicipio = int.Parse(row["idMunicipio"].ToString()),
                    descripcion = row["descripcion"].ToString(),
                    estado = new Estado()
                    {
                        idEstado = int.Parse(row["idEstado"].ToString()),
                    },
                    estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString()),
                };
            }
            return municipio;
        }


        #endregion Métodos

        public IEnumerable<Municipio> entityList()
        {
            // Listing and removal are not offered here; both calls throw NotSupportedException.
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
