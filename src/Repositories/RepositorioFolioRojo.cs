/*
 * Manages red folio rows tied to an element, which is identified by the pair idElemento and the
 * integer value of an Elemento enum. entityAdd creates a run of numbered rows, and entityUpdate
 * fills in the captured folio data. The read methods either map those rows to FolioRojo objects or
 * return row counts that serve as existence checks. Each public method rebuilds the inherited
 * parameters list before its query, so the texts prepared in the constructor are reused with
 * values bound per call.
 */
using Common.Entities;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Common.Objetos;
using Common.ValueObjects;

namespace DataAccess.Repositories
{
    public class RepositorioFolioRojo : RepositorioMaestro, IRepositorioFolioRojo
    {
        StringBuilder insert, select, selectFolioCapturado, selectFolioRemision, update, selectObtenerId;
        StringBuilder accionAgregarQuitarArea;

        public RepositorioFolioRojo()
        {
            // The second Format argument is the literal text {0}, so {1} becomes a new placeholder
            // that entityAdd later fills with the consecutive number; only the table name is
            // substituted here.
            insert = new StringBuilder(string.Format(@"insert into {0} (idElemento,consecutivo,usuarioCreacion,fechaCreacion,elemento,consecutivoElemento,
                                abreviaturaSucursal) values
                                (@idElemento,{1},@usuarioCreacion,@fechaCreacion,@elemento,@consecutivoElemento,@abreviaturaSucursal)",
                                Tablas.FOLIO_ROJO, "{0}"));

            update = new StringBuilder(string.Format(@"update {0} set 
                                folioRojo=@folioRojo, usuarioCaptura=@usuarioCaptura,fechaCaptura=@fechaCaptura,comentarios=@comentarios where
                        idFolioRojo=@idFolioRojo and idElemento=@idElemento and elemento=@elemento", Tablas.FOLIO_ROJO));

            select = new StringBuilder(string.Format(@"select idElemento from {0} where idElemento=@idElemento and elemento=@elemento",
                            Tablas.FOLIO_ROJO));

            // Matches only the element's rows whose folioRojo is still 0.
            selectFolioCapturado = new StringBuilder(string.Format(@"select idElemento from {0} where idElemento=@idElemento and folioRojo=0 and elemento=@elemento",
                            Tablas.FOLIO_ROJO));

            // ifnull replaces a missing capture date with the database's current time, so
            // obtenerFoliosRemision gets a date string to convert instead of an empty value.
            selectFolioRemision = new StringBuilder(string.Format(@"select idFolioRojo,idElemento,folioRojo,comentarios,consecutivo,usuarioCaptura,ifnull(fechaCaptura,now()) as fechaCaptura,
                            elemento from {0} where idElemento=@idElemento and elemento=@elemento",
                            Tablas.FOLIO_ROJO));

        }
        /// <summary>
        /// Inserts numeroFolios rows for the same element that share all bound values and differ
        /// only in consecutivo. It returns how many inserts affected a row, not an id. For example,
        /// numeroFolios = 3 runs three inserts with consecutivo 1, 2 and 3 and returns 3 when all
        /// succeed; zero or a negative count runs nothing and returns 0.
        /// </summary>
        public long entityAdd(FolioRojo folioRojo, TipoConexion tipoConexion)
        {
            int idFolioRojo = 0;

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento", folioRojo.idElemento));
            parameters.Add(new MySqlParameter("@usuarioCreacion", folioRojo.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", folioRojo.fechaCreacion));
            parameters.Add(new MySqlParameter("@elemento",(int)folioRojo.elemento));
            parameters.Add(new MySqlParameter("@consecutivoElemento", folioRojo.consecutivoElemento));
            parameters.Add(new MySqlParameter("@abreviaturaSucursal", folioRojo.abreviaturaSucursal));


            //para cada numero de folios inserta un consecutivo
            for (int i = 1; i <= folioRojo.numeroFolios; i++)
            {
                // string.Format writes i directly into the text in place of the {0} left by the
                // constructor, while every other value stays a bound parameter.
                int res = ExecuteNonQuery(string.Format(insert.ToString(), i), tipoConexion);
                if (res > 0)
                {
                    idFolioRojo++;
                }
            }

            return idFolioRojo;

        }

        public IEnumerable<FolioRojo> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A row changes only when idFolioRojo, idElemento and elemento all match. The result is
        /// the affected row count, so 0 means no matching folio.
        /// </summary>
        public long entityUpdate(FolioRojo folioRojo, TipoConexion tipoConexion)
        {
            int idFolioRojo = 0;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idFolioRojo", folioRojo.idFolioRojo));
            parameters.Add(new MySqlParameter("@idElemento", folioRojo.idElemento));
            parameters.Add(new MySqlParameter("@folioRojo", folioRojo.folioRojo));
            parameters.Add(new MySqlParameter("@comentarios", folioRojo.comentarios));
            parameters.Add(new MySqlParameter("@usuarioCaptura", folioRojo.usuarioCaptura));
            parameters.Add(new MySqlParameter("@fechaCaptura", folioRojo.fechaCaptura));
            parameters.Add(new MySqlParameter("@elemento",(int)folioRojo.elemento));

            idFolioRojo = ExecuteNonQuery(update.ToString(), tipoConexion);


            return idFolioRojo;
        }

        /// <summary>
        /// Returns an empty list, never null, when the query fails or finds nothing. NULL text
        /// columns such as comentarios become empty strings, numeric columns are parsed from their
        /// text form, and the stored elemento integer is cast back to Elemento.
        /// </summary>
        public IEnumerable<FolioRojo> obtenerFoliosRemision(long idElemento,Elemento elemento, TipoConexion tipoConexion)
        {
            List<FolioRojo> folios = new List<FolioRojo>();

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            parameters.Add(new MySqlParameter("@elemento", (int)elemento));

            var dt=ExecuteReaderParameters(selectFolioRemision.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count>0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    folios.Add(new FolioRojo() {
                        idFolioRojo =int.Parse( dr["idFolioRojo"].ToString()),
                        idElemento =long.Parse( dr["idElemento"].ToString()),
                        folioRojo = int.Parse(dr["folioRojo"].ToString()),
                        comentarios=dr["comentarios"].ToString(),
                        consecutivo =int.Parse( dr["consecutivo"].ToString()),
                        usuarioCaptura=dr["usuarioCaptura"].ToString(),
                        fechaCaptura=Convert.ToDateTime(dr["fechaCaptura"].ToString()),
                        elemento=(Elemento)int.Parse(dr["elemento"].ToString())
                    });
                }
            }

            return folios;
        }


        /// <summary>
        /// Returns how many of the element's rows still hold folioRojo 0, so a positive result
        /// means at least one such row remains; a failed query also yields 0.
        /// </summary>
        public int validarFolioCapturado(long idElemento,Elemento elemento,TipoConexion tipoConexion)
        {

            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            parameters.Add(new MySqlParameter("@elemento",(int)elemento));

            var dt = ExecuteReaderParameters(selectFolioCapturado.ToString(), tipoConexion);
           


            return dt==null?0:dt.Rows.Count;

        }

        /// <summary>
        /// Counts every folio row for the element whatever its folioRojo value; 0 means none exist
        /// or the query failed.
        /// </summary>
        public int validarFolioRojo(long idElemento, Elemento elemento, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();

            parameters.Add(new MySqlParameter("@idElemento", idElemento));
            parameters.Add(new MySqlParameter("@elemento",(int)elemento));

            var dt = ExecuteReaderParameters(select.ToString(), tipoConexion);
      

            return dt==null?0:dt.Rows.Count;

        }

        /// <summary>
        /// Looks up the folio number across all elements, not only one, and returns how many rows
        /// already carry it.
        /// </summary>
        public int validarFolioRojoExistente(int folioRojo, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@folioRojo", folioRojo));
            var dt = ExecuteReaderParameters(string.Format("select idFolioRojo from {0} where folioRojo=@folioRojo",Tablas.FOLIO_ROJO), tipoConexion);

            return dt == null ? 0 : dt.Rows.Count;
        }
    }
}
