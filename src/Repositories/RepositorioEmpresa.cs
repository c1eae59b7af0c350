/*
 * Supplies the companies in Tablas.EMPRESA as id and description pairs for selection. entityList
 * and every write member throw NotSupportedException, so catalogo is the only working read.
 */
using System;
using Common.Entities;
using Common.Objetos;
using Common.ValueObjects;
using DataAccess.Contracts;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    public class RepositorioEmpresa : RepositorioMaestro, IRepositorioEmpresa
    {
        //select
        private StringBuilder select;
        public RepositorioEmpresa()
        {
            select = new StringBuilder($"select idEmpresa, descripcion from {Tablas.EMPRESA}");
        }
        
        //contratos
        public IEnumerable<Empresa> catalogo(bool esCombo)
        {
            // Maps idEmpresa as a long, plus descripcion. Unlike the other catalogs here, no
            // "SELECCIONE..." entry is added, so the list holds only table rows and an empty table
            // gives an empty list.
            var lista = new List<Empresa>();
            var data = ExecuteReader(select.ToString());
            if (data.Rows.Count > 0)
            {
                foreach (DataRow row in data.Rows)
                {
                    lista.Add(new Empresa()
                    {
                        idEmpresa = long.Parse(row["idEmpresa"].ToString()),
                        descripcion = row["descripcion"].ToString()
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Any attempt to add, list, remove or update companies through these members ends in
        /// NotSupportedException.
        /// </summary>
        public long entityAdd(Empresa entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Empresa> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(Empresa entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
