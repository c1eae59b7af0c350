/*
 * Stores and reads vacation and incapacity records through MySQL. Each public method first
 * replaces the inherited parameters list and fills it, then hands SQL text to an inherited execute
 * method. The list must therefore be complete before that call, and the next method call
 * overwrites it. Insert, update and list SQL comes from ConsultaVacacionesIncapacidad. The id
 * generator prepared in the constructor is run by entityAdd before inserting on a FISCAL
 * connection. The two readers turn DataTable rows into VacacionesIncapacidad objects and return
 * null when nothing comes back.
 */
using Common.Entities;
using DataAccess.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;
using System.Data;
using Common.Querys;
using Common.Utils;

namespace DataAccess.Repositories
{
    public class RepositorioVacacionesIncapacidad : RepositorioMaestro, IRepositorioVacacionesIncapacidad
    {
        StringBuilder selectMovimientos;
        StringBuilder selectMovimientosPorids;
        StringBuilder updateMovimientoPrestamo;
        StringBuilder selectObtenerId;
        StringBuilder updateMontoPrestamo;
        StringBuilder statementMovimientos;
        public RepositorioVacacionesIncapacidad()
        {
            selectMovimientos = new StringBuilder(String.Format(@"select idMovimientoPrestamo,idPrestamo,montoInicial,montoCobrar,montoFinal,periodoInicial,periodoFinal,fechaInicial,fechaFinal,descripcion,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion from {0} where idPrestamo=@idPrestamo", Common.Objetos.Tablas.PRESTAMO_MOVIMIENTOS));

            selectMovimientosPorids = new StringBuilder(String.Format(@"select idMovimientoPrestamo,idPrestamo,montoInicial,montoCobrar,montoFinal,periodoInicial,periodoFinal,fechaInicial,fechaFinal,descripcion,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion from {0} where idPrestamo=@idPrestamo and idMovimientoPrestamo=@idMovimientoPrestamo", Common.Objetos.Tablas.PRESTAMO_MOVIMIENTOS));

            updateMovimientoPrestamo = new StringBuilder(String.Format("update {0} set estatus=@estatus,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion where idMovimientoPrestamo=@idMovimientoPrestamo and idPrestamo=@idPrestamo", Common.Objetos.Tablas.PRESTAMO_MOVIMIENTOS));
            // Builds a numeric id from @CODIGO_MODELO followed by the server time. The time is
            // formatted as yyyyMMddHHmmss plus microseconds (20 characters), then cut to 16, which
            // keeps seconds and the first two fractional digits, i.e. hundredths of a second. With
            // prefix 7 the result has 17 digits. entityAdd parses it as Int64, so the prefix must
            // be digits and short enough for the whole value to fit in a long. Calls in the same
            // hundredth of a second with the same prefix produce the same value.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idVacacionesIncapacidad ");

            updateMontoPrestamo = new StringBuilder(String.Format("update {0} set montoRestante=@montoRestante, periodoActual=@periodoActual, fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion{1} where idPrestamo=@idPrestamo", Common.Objetos.Tablas.PRESTAMO, " {0}"));
        }

        #region IEntity<VacacionesIncapacidad> Members

        /// <summary>
        /// Returns the record's id when the insert affects at least one row, and 0 when the id
        /// lookup yields no row or no row is inserted. On a non-FISCAL connection with id 0, the
        /// insert runs with id 0, and a success also returns 0.
        /// </summary>
        public long entityAdd(VacacionesIncapacidad vacacionesIncapacidad, Common.ValueObjects.TipoConexion tipoConexion)
        {
            Int64 x = 0;
            parameters = new List<MySqlParameter>();
            // The id is generated only for a new record on the FISCAL connection; in every other
            // case the insert uses whatever id the caller set.
            if (vacacionesIncapacidad.idVacacionesIncapacidad == 0 && tipoConexion == Common.ValueObjects.TipoConexion.FISCAL)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", vacacionesIncapacidad.CODIGO_MODELO));
                DataTable dt = ExecuteReaderParameters(selectObtenerId.ToString(),tipoConexion);
                // Without a generated id nothing is inserted and 0 is returned.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return x;
                }
                else
                {
                    DataRow dr = dt.Rows[0];
                    // The generated id is written back into the caller's object before the insert
                    // runs. If the insert then affects no rows, the object keeps that id even
                    // though 0 is returned.
                    vacacionesIncapacidad.idVacacionesIncapacidad = Int64.Parse(dr["idVacacionesIncapacidad"].ToString());
                }
            }
            // Removes @CODIGO_MODELO so only the insert's own values are bound; on paths that
            // skipped the lookup the list is already empty.
            parameters.Clear();
            
            parameters.Add(new MySqlParameter("@idVacacionesIncapacidad", vacacionesIncapacidad.idVacacionesIncapacidad));
            // empleado and sucursal are dereferenced here and a few lines below, so both must be
            // non-null or a NullReferenceException is thrown before the insert runs.
            parameters.Add(new MySqlParameter("@idEmpleado", vacacionesIncapacidad.empleado.idEmpleado));
            parameters.Add(new MySqlParameter("@codigoConcepto", vacacionesIncapacidad.codigoConcepto));
            parameters.Add(new MySqlParameter("@fechaSolicitud", vacacionesIncapacidad.fechaSolicitud));
            parameters.Add(new MySqlParameter("@fechaPago", vacacionesIncapacidad.fechaPago));
            parameters.Add(new MySqlParameter("@fechaInicio", vacacionesIncapacidad.fechaInicio));
            parameters.Add(new MySqlParameter("@fechaFin", vacacionesIncapacidad.fechaFin));
            parameters.Add(new MySqlParameter("@monto", vacacionesIncapacidad.monto));
            parameters.Add(new MySqlParameter("@modo", vacacionesIncapacidad.modo));
            parameters.Add(new MySqlParameter("@idSucursal", vacacionesIncapacidad.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@autoriza", vacacionesIncapacidad.autoriza));
            parameters.Add(new MySqlParameter("@comentarios", vacacionesIncapacidad.comentarios));
            parameters.Add(new MySqlParameter("@estatus", vacacionesIncapacidad.estatus));
            parameters.Add(new MySqlParameter("@usuarioCreacion", vacacionesIncapacidad.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", vacacionesIncapacidad.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", vacacionesIncapacidad.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", vacacionesIncapacidad.usuarioModificacion));
            // The placeholder names bound above must match those in the text returned by
            // insertar().
            int resultado = ExecuteNonQuery(new ConsultaVacacionesIncapacidad().insertar().ToString(),tipoConexion);
            if (resultado > 0)
            {
                x = vacacionesIncapacidad.idVacacionesIncapacidad;
            }
            return x;
        }


        public IEnumerable<VacacionesIncapacidad> entityList()
        {
            throw new NotImplementedException();
        }


        public int entityRemove(long id, Common.ValueObjects.TipoConexion tipoConexion)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Binds the full record, including fechaReincorporacion but not codigoConcepto, and lets
        /// ConsultaVacacionesIncapacidad pick the update text from the status and the
        /// soloActualizarEstatus flag. The same values are bound whichever text is chosen. Returns
        /// the record's id when at least one row is affected, otherwise 0.
        /// </summary>
        public long entityUpdate(VacacionesIncapacidad vacacionesIncapacidad, Common.ValueObjects.TipoConexion tipoConexion)
        {
            long x = 0;
            parameters = new List<MySqlParameter>();            
            parameters.Add(new MySqlParameter("@idVacacionesIncapacidad", vacacionesIncapacidad.idVacacionesIncapacidad));
            parameters.Add(new MySqlParameter("@idEmpleado", vacacionesIncapacidad.empleado.idEmpleado));            
            parameters.Add(new MySqlParameter("@fechaSolicitud", vacacionesIncapacidad.fechaSolicitud));
            parameters.Add(new MySqlParameter("@fechaPago", vacacionesIncapacidad.fechaPago));
            parameters.Add(new MySqlParameter("@fechaInicio", vacacionesIncapacidad.fechaInicio));
            parameters.Add(new MySqlParameter("@fechaFin", vacacionesIncapacidad.fechaFin));
            parameters.Add(new MySqlParameter("@monto", vacacionesIncapacidad.monto));
            parameters.Add(new MySqlParameter("@modo", vacacionesIncapacidad.modo));
            parameters.Add(new MySqlParameter("@idSucursal", vacacionesIncapacidad.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@autoriza", vacacionesIncapacidad.autoriza));
            parameters.Add(new MySqlParameter("@comentarios", vacacionesIncapacidad.comentarios));
            parameters.Add(new MySqlParameter("@estatus", vacacionesIncapacidad.estatus));            
            parameters.Add(new MySqlParameter("@usuarioCreacion", vacacionesIncapacidad.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", vacacionesIncapacidad.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", vacacionesIncapacidad.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", vacacionesIncapacidad.usuarioModificacion));
            parameters.Add(new MySqlParameter("@fechaReincorporacion", vacacionesIncapacidad.fechaReincorporacion));

            int resultado = ExecuteNonQuery(new ConsultaVacacionesIncapacidad().update(vacacionesIncapacidad.estatus, vacacionesIncapacidad.soloActualizarEstatus).ToString(),tipoConexion);
            if (resultado > 0)
            {
                x = vacacionesIncapacidad.idVacacionesIncapacidad;
            }
            return x;
        }

        #endregion

        /// <summary>
        /// Binds employee, branch and start date as parameters. The query text is built from the
        /// same employee and branch plus esValidacion and nomina, with 0 passed as the record id.
        /// Returns null, not an empty list, when no table or no rows come back, so callers must
        /// check for null.
        /// </summary>
        public List<VacacionesIncapacidad> listadoVacaciones(long idEmpleado, long idSucursal,DateTime fechaInicio, bool esValidacion, Nomina nomina, Common.ValueObjects.TipoConexion tipoConexion)
        {
            List<VacacionesIncapacidad> listaVacaciones = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            parameters.Add(new MySqlParameter("@fechaInicio", fechaInicio));

            DataTable dt = ExecuteReaderParameters(new ConsultaVacacionesIncapacidad().listadoVacaciones(0, idEmpleado, idSucursal,esValidacion, nomina).ToString(),tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                listaVacaciones = new List<VacacionesIncapacidad>();
                // Each row becomes one object. Every column is read through ToString and then
                // parsed, so a NULL in any numeric, enum or date column becomes an empty string
                // and the parse throws. Dates round-trip through text in the current culture.
                foreach (DataRow dr in dt.Rows)
                {
                    // concepto joins code and name with a hyphen, e.g. 12 and Vacaciones give
                    // 12-Vacaciones. fechaReincorporacionStr is empty when the stored text
                    // contains 0001, the year of DateTime.MinValue, so a minimum date shows as
                    // blank; otherwise it is the short date in the current culture. Only this
                    // reader fills empleado.estatus from estatusEmpleado.
                    listaVacaciones.Add(new VacacionesIncapacidad
                    {
                        idVacacionesIncapacidad = long.Parse(dr["idVacacionesIncapacidad"].ToString()),
                        empleado = new Empleado { idEmpleado = long.Parse(dr["idEmpleado"].ToString()), estatus = (Common.ValueObjects.EstatusEmpleado)int.Parse(dr["estatusEmpleado"].ToString()) },
                        empleadoStr = dr["empleadoStr"].ToString(),
                        codigoConcepto = dr["codigoConcepto"].ToString(),
                        concepto = String.Format("{0}-{1}",dr["codigoConcepto"],dr["concepto"]),                                                
                        fechaSolicitud = Convert.ToDateTime(dr["fechaSolicitud"].ToString()),
                        fechaPago = Convert.ToDateTime(dr["fechaPago"].ToString()),
                        fechaInicio = Convert.ToDateTime(dr["fechaInicio"].ToString()),
                        fechaFin = Convert.ToDateTime(dr["fechaFin"].ToString()),
                        monto = double.Parse(dr["monto"].ToString()),
                        modo = (Common.ValueObjects.ModoVacacionesIncapacidad)int.Parse(dr["modo"].ToString()),
                        sucursal = new Sucursal { idSucursal = long.Parse(dr["idSucursal"].ToString()) },
                        autoriza = dr["autoriza"].ToString(),
                        comentarios = dr["comentarios"].ToString(),
                        estatus = (Common.ValueObjects.EstatusVacacionesIncapacidades)int.Parse(dr["estatus"].ToString()),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                        usuarioModificacion = dr["usuarioModificacion"].ToString(),
                        fechaReincorporacion = Convert.ToDateTime(dr["fechaReincorporacion"].ToString()),
                        fechaReincorporacionStr = dr["fechaReincorporacion"].ToString().Contains("0001") ? "" : Convert.ToDateTime(dr["fechaReincorporacion"].ToString()).ToShortDateString()
                    });
                }
            }
            return listaVacaciones;
        }

        public VacacionesIncapacidad vacacionesIncapacidadPorId(long idVacacionesIncapacidad, Common.ValueObjects.TipoConexion tipoConexion)
        {
            VacacionesIncapacidad vacacionesIncapacidad = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idVacacionesIncapacidad", idVacacionesIncapacidad));
            
            DataTable dt = ExecuteReaderParameters(new ConsultaVacacionesIncapacidad().listadoVacaciones(idVacacionesIncapacidad, 1, 0,false, null).ToString(),tipoConexion);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // Uses the same text-then-parse mapping as the list, so a NULL in a parsed column
                // throws here too.
                vacacionesIncapacidad = new VacacionesIncapacidad
                {
                    idVacacionesIncapacidad = long.Parse(dr["idVacacionesIncapacidad"].ToString()),
                    empleado = new Empleado { idEmpleado = long.Parse(dr["idEmpleado"].ToString())},
                    empleadoStr = dr["empleadoStr"].ToString(),
                    codigoConcepto = dr["codigoConcepto"].ToString(),
                    concepto = String.Format("{0}-{1}", dr["codigoConcepto"], dr["concepto"]),
                    fechaSolicitud = Convert.ToDateTime(dr["fechaSolicitud"].ToString()),
                    fechaPago = Convert.ToDateTime(dr["fechaPago"].ToString()),
                    fechaInicio = Convert.ToDateTime(dr["fechaInicio"].ToString()),
                    fechaFin = Convert.ToDateTime(dr["fechaFin"].ToString()),
                    monto = double.Parse(dr["monto"].ToString()),
                    modo = (Common.ValueObjects.ModoVacacionesIncapacidad)int.Parse(dr["modo"].ToString()),
                    sucursal = new Sucursal { idSucursal = long.Parse(dr["idSucursal"].ToString()) },
                    autoriza = dr["autoriza"].ToString(),
                    comentarios = dr["comentarios"].ToString(),
                    estatus = (Common.ValueObjects.EstatusVacacionesIncapacidades)int.Parse(dr["estatus"].ToString()),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                    fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                    usuarioModificacion = dr["usuarioModificacion"].ToString()
                };
            }
            return vacacionesIncapacidad;
        }

 
    }
}
