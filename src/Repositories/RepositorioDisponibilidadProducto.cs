/*
 * Gives read-only access to product availability rows in Tablas.DISPONIBILIDAD_PRODUCTO. One
 * select, built in the constructor, serves both catalogo and entityList, which differ only in the
 * columns they map. Adding, updating and removing all throw NotSupportedException.
 */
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
    public class RepositorioDisponibilidadProducto : RepositorioMaestro, IRepositorioDisponibilidadProducto
    {
        //select
        private StringBuilder select;
        public RepositorioDisponibilidadProducto()
        {
            select = new StringBuilder($"select idDisponibilidadProducto, descripcion, estatus from {Tablas.DISPONIBILIDAD_PRODUCTO}");
        }

        /// <summary>
        /// Returns every row whatever its estatus, mapping only id and descripcion. With esCombo
        /// true, a -1 "SELECCIONE..." entry is placed first for use in a dropdown.
        /// </summary>
        public IEnumerable<DisponibilidadProducto> catalogo(bool esCombo)
        {
            var lista = new List<DisponibilidadProducto>();
            var data = ExecuteReader(select.ToString());
            if (esCombo)
            {
                lista.Add(new DisponibilidadProducto() { idDisponibilidadProducto = -1, descripcion = "SELECCIONE..." });
            }
            if (data.Rows.Count > 0)
            {
                foreach (DataRow row in data.Rows)
                {
                    lista.Add(new DisponibilidadProducto()
                    {
                        idDisponibilidadProducto = int.Parse(row["idDisponibilidadProducto"].ToString()),
                        descripcion = row["descripcion"].ToString()
                    });
                }
            }
            return lista;
        }

        /// <summary>
        /// Also maps estatus by parsing the stored integer and casting it to EstatusEntidad. The
        /// cast does not check that the number is a defined member, so an unknown value passes
        /// through as a bare number.
        /// </summary>
        public IEnumerable<DisponibilidadProducto> entityList()
        {
            var data = ExecuteReader(select.ToString());
            var list = new List<DisponibilidadProducto>();
            if (data.Rows.Count > 0)
            {
                foreach (DataRow row in data.Rows)
                {
                    list.Add(new DisponibilidadProducto()
                    {
                        idDisponibilidadProducto = int.Parse(row["idDisponibilidadProducto"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        estatus = (EstatusEntidad)int.Parse(row["estatus"].ToString()),
                    });
                }
            }
            return list;
        }

        /// <summary>
        /// Callers cannot write availability rows through this repository: this member and the two
        /// below it each throw NotSupportedException.
        /// </summary>
        public long entityAdd(DisponibilidadProducto entity, TipoConexion tipoConexion)
        {
            throw new System.NotSupportedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new System.NotSupportedException();
        }

        public long entityUpdate(DisponibilidadProducto entity, TipoConexion tipoConexion)
        {
            throw new System.NotSupportedException();
        }
    }
}
