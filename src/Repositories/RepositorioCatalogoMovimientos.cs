/*
 * Reads the movement catalog from the master connection and returns it as a list that starts with
 * placeholder entries built in code, for use in selection lists. Both query texts are built once
 * in the constructor. catalogo filters by adjustment type and adds extra sentinels, while
 * entityList returns every row after a single placeholder. The Execute calls take no list
 * argument, so each read first replaces the inherited parameters field. Add, update and remove
 * throw NotSupportedException.
 */
using Common.Entities;
using Common.ValueObjects;
using DataAccess.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;
using Common;
using Common.Objetos;

namespace DataAccess.Repositories
{
    public class RepositorioCatalogoMovimientos : RepositorioMaestro, IRepositorioCatalogoMovimientos
    {

        #region ATRIBUTOS
        /// <summary>
        /// Unfiltered catalog query used by entityList.
        /// </summary>
        private StringBuilder select;
        private StringBuilder selectMovimientosPorTipo;

        #endregion

        #region CONSTRUCTOR
        public RepositorioCatalogoMovimientos()
        {
            select = new StringBuilder(string.Format("select idCatalogoMovimiento,descripcion,tipo from {0}",Tablas.CATALOGO_MOVIMIENTOS));
            selectMovimientosPorTipo = new StringBuilder(string.Format("select idCatalogoMovimiento,descripcion,tipo from {0} where tipo=@tipo",Tablas.CATALOGO_MOVIMIENTOS));
        }
        #endregion

        #region METODOS

        public IEnumerable<CatalogoMovimientos> catalogo(TipoAjuste tipo)
        {
            List<CatalogoMovimientos> lstCatalogoMovimientos = new List<CatalogoMovimientos>();
            DataTable dt = new DataTable();
            parameters = new List<MySqlParameter>();
            // The enum is sent as its integer value, which matches how the tipo column is read
            // back below.
            parameters.Add(new MySqlParameter("@tipo",(int)tipo));
            dt = ExecuteReaderParameters(selectMovimientosPorTipo.ToString(),TipoConexion.MAESTRO);
            lstCatalogoMovimientos.Add(new CatalogoMovimientos()
            {
                idCatalogoMovimiento = -2,
                descripcion = "TODOS",
                tipo = TipoAjuste.NINGUNO
            });
            lstCatalogoMovimientos.Add(new CatalogoMovimientos() { idCatalogoMovimiento = -1, descripcion = "SELECCIONE...", tipo = TipoAjuste.NINGUNO });
            if (tipo == TipoAjuste.ENTRADA)
            {
                lstCatalogoMovimientos.Add(new CatalogoMovimientos() {
                    idCatalogoMovimiento = 0,
                    descripcion = "Todos excepto venta",
                    tipo = TipoAjuste.ENTRADA
                });
            }
            // A null or empty result leaves only the placeholders.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // Each cell is parsed from its string form, so a non-numeric id or tipo throws
                    // FormatException. The tipo cast accepts any integer, whether or not
                    // TipoAjuste defines it.
                    lstCatalogoMovimientos.Add(new CatalogoMovimientos()
                    { 
                        idCatalogoMovimiento = int.Parse(row["idCatalogoMovimiento"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        tipo=(TipoAjuste)int.Parse(row["tipo"].ToString())
                    });
                }
            }
            return lstCatalogoMovimientos;
        }

        public long entityAdd(CatalogoMovimientos entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<CatalogoMovimientos> entityList()
        {
            List<CatalogoMovimientos> lstCatalogoMovimientos = new List<CatalogoMovimientos>();
            DataTable dt = new DataTable();
            parameters = new List<MySqlParameter>();
            dt = ExecuteReader(select.ToString(), TipoConexion.MAESTRO);
            lstCatalogoMovimientos.Add(new CatalogoMovimientos() { idCatalogoMovimiento = -1, descripcion = "SELECCIONE...", tipo = TipoAjuste.NINGUNO });            
            if (dt.Rows.Count > 0) {
                foreach (DataRow row in dt.Rows)
                {
                    lstCatalogoMovimientos.Add(new CatalogoMovimientos()
                    {
                        idCatalogoMovimiento = int.Parse(row["idCatalogoMovimiento"].ToString()),
                        descripcion = row["descripcion"].ToString(),
                        tipo = (TipoAjuste)int.Parse(row["tipo"].ToString())
                    });
                }
            }
            return lstCatalogoMovimientos;
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        public long entityUpdate(CatalogoMovimientos entity, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
