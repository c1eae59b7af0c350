/*
 * Reads the acquisition catalog table into CatalogoAdquisicion objects for selection lists,
 * optionally with a placeholder entry first. The one working method runs a query text built once
 * in the constructor and copies each row into the list. The generic add, list, remove and update
 * members throw NotSupportedException.
 */
using Common.ValueObjects;
using System;
using Common;
using Common.Entities;
using DataAccess.Contracts;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioCatalogosVarios : RepositorioMaestro, IRepositorioCatalogosVarios, IRepositorioGenerico<CatalogoAdquisicion>
    {
        private StringBuilder selectCatalogoAdquisicion;
       

        public RepositorioCatalogosVarios()
        {
            // The query is built once per instance and also selects tipo and estatus, but only the
            // id, code and description are copied into the results.
            selectCatalogoAdquisicion = new StringBuilder(string.Format("select idCatalogoAdquisicion, codigo, descripcion, tipo, estatus from {0}", Common.Objetos.Tablas.CATALOGO_ADQUISICION));

        }
        public IEnumerable<CatalogoAdquisicion> catalogoAquisicionEmpleados(bool esCombo)
        {
            List<CatalogoAdquisicion> catalogos = new List<CatalogoAdquisicion>();
            DataTable dataTable = ExecuteReader(selectCatalogoAdquisicion.ToString());


            // For a combo box the placeholder with id -1 is added before any table row, so it is
            // always at index 0.
            if (esCombo)
            {
                catalogos.Add(new CatalogoAdquisicion
                {
                    idCatalogoAdquisicion = -1,
                    codigo = "---",
                    descripcion = "SELECCIONE..."
                });
            }

            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    // int.Parse works on the column's text, so a null or non-integer id in any row
                    // throws FormatException.
                    catalogos.Add(new CatalogoAdquisicion
                    {
                        idCatalogoAdquisicion = int.Parse(row["idCatalogoAdquisicion"].ToString()),
                        codigo = row["codigo"].ToString(),
                        descripcion = string.Format("{0}", row["descripcion"].ToString()),



                    });
                }
            }

            return catalogos;

        }

        /// <summary>
        /// These generic contract members are not supported for this catalog; each one throws.
        /// </summary>
        public long entityAdd(CatalogoAdquisicion entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<CatalogoAdquisicion> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(CatalogoAdquisicion entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
