/*
 * Stores, deactivates and reads counting calendars in MySQL through the query helpers inherited
 * from RepositorioMaestro. The SQL text is built once in the constructor from the
 * CALENDARIO_CONTEO table name. Each method refills the inherited parameters list from the
 * entity's clave and branch before running its query. Records are deactivated by setting estatus
 * to 0 instead of being deleted, and the select only ever returns rows with estatus 1.
 */
using Common.Entities;
using Common.Objetos;
using Common.Querys;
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
    public class RepositorioCalendarioConteo : RepositorioMaestro, IRepositorioCalendarioConteo
    {
        private StringBuilder insert;
        private StringBuilder selectListadoCalendario;
        /// <summary>
        /// Clears the active flag on every active row that shares a clave and branch, so one call
        /// can deactivate several rows.
        /// </summary>
        private StringBuilder update;
		public RepositorioCalendarioConteo() {
			insert  = new StringBuilder(string.Format("insert into {0} " +
                                                    "(descripcion,clave,fecha,fechaConteo,parametro,fechaRegistro,idSucursal,estatus) " +
                                                    "values "+
                                                    "(@descripcion,@clave,@fecha,@fechaConteo,@parametro,@fechaRegistro,@idSucursal,@estatus)",Common.Objetos.Tablas.CALENDARIO_CONTEO));
            selectListadoCalendario = new StringBuilder(string.Format("select * from {0} where clave=@clave and idSucursal=@idSucursal and estatus=1",Common.Objetos.Tablas.CALENDARIO_CONTEO));
            update = new StringBuilder(string.Format("update {0} set estatus=0 where clave=@clave and idSucursal=@idSucursal and estatus=1", Common.Objetos.Tablas.CALENDARIO_CONTEO));
        }
        
        /// <summary>
        /// Inserts one calendar row with all eight column values, the branch taken from the nested
        /// sucursal, and returns the count that ExecuteNonQuery reports.
        /// </summary>
        public long entityAdd(CalendarioConteo calendarioConteo, TipoConexion tipoConexion)
        {
            long x=0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@descripcion", calendarioConteo.descripcion));
            parameters.Add(new MySqlParameter("@clave", calendarioConteo.clave));
            parameters.Add(new MySqlParameter("@fecha", calendarioConteo.fecha));
            parameters.Add(new MySqlParameter("@fechaConteo", calendarioConteo.fechaConteo));
            parameters.Add(new MySqlParameter("@parametro", calendarioConteo.parametro));
            parameters.Add(new MySqlParameter("@fechaRegistro", calendarioConteo.fechaRegistro));
            parameters.Add(new MySqlParameter("@idSucursal", calendarioConteo.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@estatus", calendarioConteo.estatus));
			x = ExecuteNonQuery(insert.ToString(),tipoConexion, "");
			return x;	
        }

        public IEnumerable<CalendarioConteo> entityList()
        {
            throw new NotImplementedException();
        }

        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Deactivates instead of deleting. The entity's clave and branch pick the rows, and the
        /// return value is the number of rows that ExecuteNonQuery reports.
        /// </summary>
        public long entityUpdate(CalendarioConteo calendarioConteo, TipoConexion tipoConexion)
        {
            long x = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@clave", calendarioConteo.clave));
            parameters.Add(new MySqlParameter("@idSucursal", calendarioConteo.sucursal.idSucursal));
            x = ExecuteNonQuery(update.ToString(), tipoConexion, "");
            return x;
        }
        /// <summary>
        /// Returns the first active calendar for the entity's clave and branch, or null when none
        /// exists. Because the select keeps only estatus=1 rows and entityUpdate clears that flag,
        /// a calendar deactivated by entityUpdate is no longer returned here.
        /// </summary>
        public CalendarioConteo listadoCalendario(CalendarioConteo calendarioConteo, TipoConexion tipoConexion)
        {
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@clave", calendarioConteo.clave));
            parameters.Add(new MySqlParameter("@idSucursal", calendarioConteo.sucursal.idSucursal));
            DataTable dt = ExecuteReaderParameters(selectListadoCalendario.ToString(), tipoConexion);
            CalendarioConteo calendario = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                // The select uses *, so every column named below must exist in the table; the
                // branch is not copied onto the result.
                DataRow row = dt.Rows[0];
                calendario = new CalendarioConteo
                {
                    idCalendarioConteo = int.Parse(row["idCalendarioConteo"].ToString()),
                    descripcion = row["descripcion"].ToString(),
                    clave = row["clave"].ToString(),
                    fecha = Convert.ToDateTime(row["fecha"].ToString()),
                    fechaConteo = Convert.ToDateTime(row["fechaConteo"].ToString()),
                    parametro = int.Parse(row["parametro"].ToString()),
                    fechaRegistro = Convert.ToDateTime(row["fechaRegistro"].ToString()),
                    estatus = int.Parse(row["estatus"].ToString())
                };
                return calendario;
            }
            else
                return calendario;
        }
    }
}
