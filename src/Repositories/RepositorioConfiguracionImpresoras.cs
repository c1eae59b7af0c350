/*
 * Stores per-machine printer settings: each row ties a machine name and a print element to a
 * printer name, a thermal flag and a copy count. entityAdd works as an upsert. It looks for an
 * existing row with the same machine and element, hands off to entityUpdate when one exists, and
 * inserts otherwise. The SQL texts are built once in the constructor. Each method rebuilds the
 * inherited parameters list before it executes, because the execute calls take no parameter
 * argument. Reads and deletes always use the PAN connection, while add and update use the
 * connection passed in.
 */
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Contracts;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;


namespace DataAccess.Repositories
{
    public partial class RepositorioConfiguracionImpresoras : RepositorioMaestro, IRepositorioConfiguracionImpresoras
    {
        /// <summary>
        /// SQL texts built once per instance against the Tablas.CONFIGURACION_IMPRESORAS table and
        /// reused by every call.
        /// </summary>
        private StringBuilder insert, select, update, selectValidacion,delete;

        public RepositorioConfiguracionImpresoras()
        {
            insert = new StringBuilder(string.Format("insert into {0} (nombreImpresora,nombreEquipo,elementoImpresion,esTermica,numeroCopias) values (@nombreImpresora,@nombreEquipo,@elementoImpresion,@esTermica,@numeroCopias)",Tablas.CONFIGURACION_IMPRESORAS));

            select = new StringBuilder(string.Format("select idConfiguracion,nombreImpresora,nombreEquipo,elementoImpresion,esTermica,numeroCopias from {0} where nombreEquipo=@nombreEquipo", Tablas.CONFIGURACION_IMPRESORAS));

            update = new StringBuilder(string.Format("update {0} set nombreImpresora=@nombreImpresora, nombreEquipo=@nombreEquipo, elementoImpresion=@elementoImpresion, esTermica=@esTermica, numeroCopias=@numeroCopias where idConfiguracion=@idConfiguracion", Tablas.CONFIGURACION_IMPRESORAS));

            // Lookup used by entityAdd to decide between update and insert for a machine and
            // element pair.
            selectValidacion = new StringBuilder(string.Format("select idConfiguracion from {0} where nombreEquipo=@nombreEquipo and elementoImpresion=@elementoImpresion", Tablas.CONFIGURACION_IMPRESORAS));

            // The delete matches both id and element, so an id passed with a different element
            // deletes nothing.
            delete = new StringBuilder(string.Format("delete from {0} where idConfiguracion=@idConfiguracion and elementoImpresion=@elementoImpresion", Tablas.CONFIGURACION_IMPRESORAS));
        }

        public long entityAdd(ConfiguracionImpresoras configuracionImpresoras, TipoConexion tipoConexion)
        {
            long filasAfectadas = 0;
            // Only the two lookup parameters are set here, matching the placeholders in
            // selectValidacion.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@nombreEquipo", configuracionImpresoras.nombreEquipo));
            parameters.Add(new MySqlParameter("@elementoImpresion", configuracionImpresoras.elementoImpresion));

            DataTable dtValidacion = ExecuteReaderParameters(selectValidacion.ToString(), tipoConexion);
            if(dtValidacion!=null && dtValidacion.Rows.Count > 0)
            {
                // Only the first matching row's id is taken; any further rows for the same machine
                // and element are left untouched.
                configuracionImpresoras.idConfiguracion = Int32.Parse(dtValidacion.Rows[0]["idConfiguracion"].ToString());
                // entityUpdate builds its own fresh parameters list, so the lookup parameters need
                // no clearing on this path; the result is the update's affected-row count.
                filasAfectadas=entityUpdate(configuracionImpresoras, tipoConexion);
            }
            else
            {
                // The lookup parameters are dropped before the five insert values are added, so
                // each placeholder is bound exactly once.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@nombreImpresora", configuracionImpresoras.nombreImpresora));
                parameters.Add(new MySqlParameter("@nombreEquipo", configuracionImpresoras.nombreEquipo));
                parameters.Add(new MySqlParameter("@elementoImpresion", configuracionImpresoras.elementoImpresion));
                parameters.Add(new MySqlParameter("@esTermica", configuracionImpresoras.esTermica));
                parameters.Add(new MySqlParameter("@numeroCopias", configuracionImpresoras.numeroCopias));
                // Returns the insert's affected-row count, not the new idConfiguracion.
                filasAfectadas= ExecuteNonQuery(insert.ToString(), tipoConexion);
            }
            return filasAfectadas; 
        }

        /// <summary>
        /// Returns an empty list, never null, when the machine has no rows or the read yields no
        /// table.
        /// </summary>
        public IEnumerable<ConfiguracionImpresoras> impresorasEquipo(string nombreEquipo)
        {
            List<ConfiguracionImpresoras> listaConfiguraciones = new List<ConfiguracionImpresoras>();

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@nombreEquipo", nombreEquipo));

            DataTable dtConfiguraciones = ExecuteReaderParameters(select.ToString(), TipoConexion.PAN);
            if (dtConfiguraciones != null && dtConfiguraciones.Rows.Count > 0)
            {
                foreach (DataRow drConfig in dtConfiguraciones.Rows)
                {
                    // esTermica is compared as the text "1", so any other stored value, including
                    // "0" or empty, gives false and "NO". numeroCopias is parsed as an integer and
                    // cast to NumeroCopias, and non-numeric text throws FormatException.
                    listaConfiguraciones.Add(new ConfiguracionImpresoras {
                        idConfiguracion = Int32.Parse(drConfig["idConfiguracion"].ToString()),
                        nombreImpresora = drConfig["nombreImpresora"].ToString(),
                        nombreEquipo = drConfig["nombreEquipo"].ToString(),
                        elementoImpresion = drConfig["elementoImpresion"].ToString(),
                        esTermica = drConfig["esTermica"].ToString().Equals("1") ? true : false,
                        esTermicaTexto = drConfig["esTermica"].ToString().Equals("1") ? "SI" : "NO",
                        numeroCopias = (NumeroCopias)Int32.Parse(drConfig["numeroCopias"].ToString())
                    });
                }
            }
            return listaConfiguraciones;


        }

        /// <summary>
        /// Rewrites all five columns of the row with this idConfiguracion, including nombreEquipo
        /// and elementoImpresion, so an update can move a row to another machine or element.
        /// </summary>
        public long entityUpdate(ConfiguracionImpresoras configuracionImpresoras, TipoConexion tipoConexion)
        {
            long filasAfectadas = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idConfiguracion", configuracionImpresoras.idConfiguracion));
            parameters.Add(new MySqlParameter("@nombreImpresora", configuracionImpresoras.nombreImpresora));
            parameters.Add(new MySqlParameter("@nombreEquipo", configuracionImpresoras.nombreEquipo));
            parameters.Add(new MySqlParameter("@elementoImpresion", configuracionImpresoras.elementoImpresion));
            parameters.Add(new MySqlParameter("@esTermica", configuracionImpresoras.esTermica));
            parameters.Add(new MySqlParameter("@numeroCopias", configuracionImpresoras.numeroCopias));
            filasAfectadas = ExecuteNonQuery(update.ToString(), tipoConexion);

            return filasAfectadas;
        }

        /// <summary>
        /// Returns true when at least one row was deleted and false when the id and element pair
        /// matched nothing.
        /// </summary>
        public bool eliminiarImpresora(int idConfiguracion, string elementoImpresion)
        {
            long filasAfectadas = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idConfiguracion", idConfiguracion));
            parameters.Add(new MySqlParameter("@elementoImpresion", elementoImpresion));
            filasAfectadas = ExecuteNonQuery(delete.ToString(), TipoConexion.PAN);

            return (filasAfectadas > 0);
        }

        /// <summary>
        /// The generic list and remove operations of the contract are not offered here and always
        /// throw NotSupportedException.
        /// </summary>
        public IEnumerable<ConfiguracionImpresoras> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }

}
