/*
 * Lists active countries (estatus=1) for selection screens, optionally starting with a
 * placeholder; the generic add, list, remove and update members throw NotSupportedException.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Contracts;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using static Common.Objetos.Tablas;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Clase que contiene los metodos de la tabla pais
    /// </summary>
    public class RepositorioPais :RepositorioMaestro, IRepositorioPais
    {
        #region SQL
        StringBuilder select;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor de la clase repositorios pais
        /// </summary>
        public RepositorioPais()
        {   
            select = new StringBuilder(
               string.Format(
                   "select idPais, descripcion, estatus,nacionalidad,clave from {0} where estatus=1",
                   PAIS)
               );
        }
        #endregion

        #region IRepositorioPais
        /// <summary>
        /// textoNacionalidad only sets the placeholder's nacionalidad; the placeholder has idPais
        /// -1 and clave "---". estatus is not copied onto the items, so they keep Pais's default
        /// value.
        /// </summary>
        public IEnumerable<Pais> catalogo(bool esCombo, string textoNacionalidad = "Seleccione")
        {
            List<Pais> lista = new List<Pais>();
            DataTable dt = ExecuteReader(select.ToString(), TipoConexion.NoAsignada);

            if (esCombo)
            {
                lista.Add(
                    new Pais()
                    {
                        idPais = -1,
                        descripcion = "SELECCIONE...",
                        clave = "---",
                        nacionalidad = textoNacionalidad
                    });
            }

            // With zero active rows the list holds only the placeholder, or nothing when esCombo
            // is false.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // int.Parse throws if idPais is NULL or not numeric.
                    lista.Add(new Pais()
                    {
                        idPais = int.Parse(row["idPais"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        nacionalidad = row["nacionalidad"].ToString(),
                        clave = row["clave"].ToString(),
                    });
                }
            }
            return lista;
        }
        #endregion

        public long entityAdd(Pais entity, TipoConexion tipoConexion)
        {
            throw new System.NotSupportedException();
        }

        public IEnumerable<Pais> entityList()
        {
            throw new System.NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new System.NotSupportedException();
        }

        public long entityUpdate(Pais entity, TipoConexion tipoConexion)
        {
            throw new System.NotSupportedException();
        }
    }
}
