/*
 * Reads and writes extra-day records in a MySQL table through the inherited base repository. Each
 * method rebuilds the inherited parameters list, then runs a statement with
 * ExecuteReaderParameters or ExecuteNonQuery and maps the returned DataTable rows into DiaExtra
 * objects. The insert and select-by-id statements are fixed per instance, while list,
 * existence-check and update statements come from ConsultaDiaExtra. Adding a record may first run
 * a separate query to build the new id, and both add and update report success by returning that
 * id or 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Common.Entities;
using DataAccess.Contracts;
using Common.Querys;
using Common.ValueObjects;
using MySql.Data.MySqlClient;
using Common.Objetos;

namespace DataAccess.Repositories
{
    #region Repositorio Dias Extras
    public class RepositorioDiaExtra : RepositorioMaestro, IRepositorioDiaExtra
    {
        #region <| PROPIEDADES PRIVADAS |>

        /// <summary>
        /// Statements are built once in the constructor with the table name filled in, and are only
        /// ever read through ToString.
        /// </summary>
        StringBuilder insert; 
        StringBuilder selectPorId;
        StringBuilder selectObtenerId;
        #endregion

        #region <| CONSTRUCTORES |>

        public RepositorioDiaExtra()
        {
            insert = new StringBuilder(String.Format("insert into {0} " +
                                       "(idDiaExtra,idEmpleado,fechaDiaExtra,monto,idSucursal,comentarios,estatus,fechaNomina," +
                                       "usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion) " +
                                       "values (@idDiaExtra,@idEmpleado,@fechaDiaExtra,@monto,@idSucursal,@comentarios,@estatus,@fechaNomina," +
                                       "@usuarioCreacion,@fechaCreacion,@fechaModificacion,@usuarioModificacion)", Tablas.DIA_EXTRA));

            // Unlike the list query, this select has no empleadoStr column, so records loaded by
            // id leave that field unset.
            selectPorId = new StringBuilder(String.Format("select idDiaExtra,idEmpleado,fechaDiaExtra,monto,idSucursal,comentarios,estatus,fechaNomina," +
                                            "usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion,usuarioCorte " +
                                            "from {0} where idDiaExtra=@idDiaExtra ", Tablas.DIA_EXTRA));


            // Builds an id as @CODIGO_MODELO followed by 16 digits: 14 for year through seconds,
            // plus the first two digits of the microsecond part, which are hundredths of a second.
            // Because entityAdd parses the result as Int64, which holds at most 19 digits, the
            // prefix must be numeric text of no more than 3 digits.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idDiaExtra");
        }
                
        #endregion

        #region <| METODOS |>

        #region Metodos Generales
        /// <summary>
        /// Returns null when no row matches; otherwise it maps only the first row.
        /// </summary>
        public DiaExtra diaExtraPorId(long idDiaExtra, TipoConexion tipoConexion)
        {
            DiaExtra diaExtra = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idDiaExtra", idDiaExtra));

            DataTable dt = ExecuteReaderParameters(selectPorId.ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow drRow = dt.Rows[0];

                // Employee and branch are filled with their ids only. Each value goes through its
                // string form, so a monto stored with decimals, or an empty date, makes the parse
                // throw instead of returning null.
                diaExtra = new DiaExtra()
                {
                    idDiaExtra = Int64.Parse(drRow["idDiaExtra"].ToString()),
                    empleado = new Empleado() { idEmpleado = Int64.Parse(drRow["idEmpleado"].ToString()) },
                    fechaDiaExtra = Convert.ToDateTime(drRow["fechaDiaExtra"].ToString()),
                    monto = Int64.Parse(drRow["monto"].ToString()),
                    sucursal = new Sucursal() { idSucursal = Int64.Parse(drRow["idSucursal"].ToString()) },
                    comentarios = drRow["comentarios"].ToString(),
                    estatus = (EstatusDiaExtra)Int32.Parse(drRow["estatus"].ToString()),
                    fechaNomina = Convert.ToDateTime(drRow["fechaNomina"].ToString()),
                    fechaNominaStr = (drRow["fechaNomina"].ToString().Contains("01/01/0001") ? null : Convert.ToDateTime(drRow["fechaNomina"].ToString()).ToShortDateString()),
                    usuarioCreacion = drRow["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(drRow["fechaCreacion"].ToString()),
                    fechaModificacion = Convert.ToDateTime(drRow["fechaModificacion"].ToString()),
                    usuarioModificacion = drRow["usuarioModificacion"].ToString(),
                    usuarioCorte = drRow["usuarioCorte"].ToString()
                };
            }

            return diaExtra;
        }

        /// <summary>
        /// Este metodo manda llamar la sentencia para Insertar el dia extra
        /// </summary>
        /// <param name="diaExtra">Entidad DiaExtra</param>
        /// <returns>Regresa el id del dia extra</returns>

        public long entityAdd(DiaExtra diaExtra, TipoConexion tipoConexion)
        {
            // 0 doubles as the failure result, both when no id could be built and when the insert
            // affects no rows.
            long retVal = 0;

            parameters = new List<MySqlParameter>();
            // An id is generated only for records that have none and only on the Produccion
            // connection; in every other case the caller's idDiaExtra is inserted as given.
            if (diaExtra.idDiaExtra == 0 && tipoConexion == TipoConexion.Produccion)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", diaExtra.CODIGO_MODELO));

                DataTable dt = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                // With no generated id the method returns 0 and runs no insert.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return retVal;
                }

                DataRow drRow = dt.Rows[0];
                // The generated id is written back into the passed entity, so the caller sees it
                // even if the insert then fails.
                diaExtra.idDiaExtra = Int64.Parse(drRow["idDiaExtra"].ToString());
            }

            // Clearing drops @CODIGO_MODELO from the id query, so the insert runs with exactly its
            // twelve parameters.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idDiaExtra", diaExtra.idDiaExtra));
            parameters.Add(new MySqlParameter("@idEmpleado", diaExtra.empleado.idEmpleado));
            parameters.Add(new MySqlParameter("@fechaDiaExtra", diaExtra.fechaDiaExtra));
            parameters.Add(new MySqlParameter("@monto", diaExtra.monto));
            parameters.Add(new MySqlParameter("@idSucursal", diaExtra.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@comentarios", diaExtra.comentarios));
            parameters.Add(new MySqlParameter("@estatus", diaExtra.estatus));
            parameters.Add(new MySqlParameter("@fechaNomina", diaExtra.fechaNomina));
            parameters.Add(new MySqlParameter("@usuarioCreacion", diaExtra.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", diaExtra.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", diaExtra.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", diaExtra.usuarioModificacion));

            // usuarioCorte is neither in the insert column list nor among the parameters.
            int rows = ExecuteNonQuery(insert.ToString(), tipoConexion, "");

            if (rows > 0)
            {
                retVal = diaExtra.idDiaExtra;
            }

            return retVal;
        }
        public IEnumerable<DiaExtra> entityList()
        {
            return null;
        }
        /// <summary>
        /// Branch, extra-day date and creation fields are not bound here, so an update cannot
        /// change them. The same id-or-0 result as entityAdd tells whether any row was affected.
        /// </summary>
        public long entityUpdate(DiaExtra diaExtra, TipoConexion tipoConexion)
        {
            long retVal = 0;

            //Actualización del dia extra
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idDiaExtra", diaExtra.idDiaExtra));
            parameters.Add(new MySqlParameter("@idEmpleado", diaExtra.empleado.idEmpleado));
            parameters.Add(new MySqlParameter("@monto", diaExtra.monto));
            parameters.Add(new MySqlParameter("@comentarios", diaExtra.comentarios));
            parameters.Add(new MySqlParameter("@estatus", diaExtra.estatus));
            parameters.Add(new MySqlParameter("@fechaNomina", diaExtra.fechaNomina));
            parameters.Add(new MySqlParameter("@fechaModificacion", diaExtra.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", diaExtra.usuarioModificacion));
            // Parameters are bound for every field the update might set, because the statement
            // text depends on the status.
            parameters.Add(new MySqlParameter("@usuarioCorte", diaExtra.usuarioCorte));

            // The SQL is chosen by diaExtra.estatus, so changing the status changes which columns
            // are written.
            string query = new ConsultaDiaExtra().entityUpdate(diaExtra.estatus).ToString();

            int rows = ExecuteNonQuery(query, tipoConexion, "");

            if (rows > 0)
            {
                retVal = diaExtra.idDiaExtra;
            }

            return retVal;
        }

        #endregion Metodos Generales
        public List<DiaExtra> listadoDiasExtra(DateTime fechaInicio, DateTime fechaFin, EstatusDiaExtra estatus, bool porEstatus, bool porFechaDiaExtra, bool porFechaNomina, TipoConexion tipoConexion)
        {
            // Callers get null, not an empty list, when no rows come back.
            List<DiaExtra> lstDiasExtra = null;

            parameters = new List<MySqlParameter>();
            // Only the date part is sent, so the time of day in fechaInicio and fechaFin plays no
            // part in the filter.
            parameters.Add(new MySqlParameter("@fechaInicio", fechaInicio.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@fechaFin", fechaFin.ToString("yyyy-MM-dd")));
            parameters.Add(new MySqlParameter("@estatus", estatus));
            DataTable dt = ExecuteReaderParameters(new ConsultaDiaExtra().listadoDiasExtra(porEstatus, porFechaDiaExtra, porFechaNomina).ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                lstDiasExtra = new List<DiaExtra>();
                foreach (DataRow drRow in dt.Rows)
                {
                    lstDiasExtra.Add(new DiaExtra()
                    {
                        idDiaExtra = Int64.Parse(drRow["idDiaExtra"].ToString()),
                        empleado = new Empleado() { idEmpleado = Int64.Parse(drRow["idEmpleado"].ToString()) },
                        empleadoStr = drRow["empleadoStr"].ToString(),
                        fechaDiaExtra = Convert.ToDateTime(drRow["fechaDiaExtra"].ToString()),
                        monto = Int64.Parse(drRow["monto"].ToString()),
                        sucursal = new Sucursal() { idSucursal = Int64.Parse(drRow["idSucursal"].ToString()) },
                        comentarios = drRow["comentarios"].ToString(),
                        estatus = (EstatusDiaExtra)Int32.Parse(drRow["estatus"].ToString()),
                        fechaNomina = Convert.ToDateTime(drRow["fechaNomina"].ToString()),
                        fechaNominaStr = (drRow["fechaNomina"].ToString().Contains("01/01/0001") ? null : Convert.ToDateTime(drRow["fechaNomina"].ToString()).ToShortDateString()),
                        usuarioCreacion = drRow["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(drRow["fechaCreacion"].ToString()),
                        fechaModificacion = Convert.ToDateTime(drRow["fechaModificacion"].ToString()),
                        usuarioModificacion = drRow["usuarioModificacion"].ToString(),
                        usuarioCorte = drRow["usuarioCorte"].ToString()
                    });
                }
            }
            return lstDiasExtra;
        }

        /// <summary>
        /// Returns true as soon as the query yields any row for this employee on that calendar day;
        /// the time part of fechaDiaExtra is dropped by the yyyy-MM-dd format.
        /// </summary>
        public bool validaDiaExtraExistente(long idEmpleado, DateTime fechaDiaExtra, TipoConexion tipoConexion)
        {
            bool result = false;

            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));
            parameters.Add(new MySqlParameter("@fechaDiaExtra", fechaDiaExtra.ToString("yyyy-MM-dd")));
            DataTable dt = ExecuteReaderParameters(new ConsultaDiaExtra().validaDiaExtraExistente().ToString(), tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                result = true;
            }
            return result;
        }
        #endregion


        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
    #endregion
}
