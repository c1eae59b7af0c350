/*
 * Persists loans and their scheduled movements in MySQL through the base repository's query
 * helpers, choosing the Principal or Local connection per call. Most methods put their values in
 * the inherited parameters list and then call ExecuteNonQuery or ExecuteReaderParameters, so that
 * list is shared state rebuilt before each query. Loan inserts and updates run first, and only
 * when they affect a row is guardarMovimientos called to rewrite or cancel the movement rows.
 * Reads map DataRow columns back to Prestamo and MovimientoPrestamo objects. procesarMovimiento
 * feeds a charged movement's amounts back into its loan.
 */
using System;
using System.Collections.Generic;
using Common.Entities;
using DataAccess.Contracts;
using System.Data;
using Common;
using Common.Querys;
using Common.ValueObjects;
using Common.Objetos;
using MySql.Data.MySqlClient;
using System.Linq;
using System.Text;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Implements IRepositorioPrestamo on top of RepositorioMaestro. The execute helpers receive
    /// only SQL text and a connection type, so the queries here depend on the inherited parameters
    /// list being filled just before each call.
    /// </summary>
    public class RepositorioPrestamo : RepositorioMaestro, IRepositorioPrestamo
    {

        /// <summary>
        /// The first five builders are fixed in the constructor. statementMovimientos and
        /// updateTerminados are rebuilt on every call of guardarMovimientos and terminarPrestamos,
        /// so they only ever hold the latest statement.
        /// </summary>
        StringBuilder selectMovimientos;
        StringBuilder selectMovimientosPorids;
        StringBuilder updateMovimientoPrestamo;
        StringBuilder selectObtenerId;
        StringBuilder updateMontoPrestamo;
        StringBuilder statementMovimientos;
        StringBuilder updateTerminados;

        public RepositorioPrestamo()
        {
            // Passing "{0}" as the second format argument leaves a literal {0} after the where
            // clause, so the stored text can be formatted again later. With an empty filter the
            // text ends at idPrestamo=@idPrestamo; with the nómina filter the date condition is
            // appended there.
            selectMovimientos = new StringBuilder(string.Format("select idMovimientoPrestamo,idPrestamo,montoInicial,montoCobrar,montoFinal,periodoInicial,periodoFinal,fechaInicial,fechaFinal,descripcion,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion from {0} where idPrestamo=@idPrestamo{1}", Tablas.PRESTAMO_MOVIMIENTOS, "{0}"));
            selectMovimientosPorids = new StringBuilder(string.Format("select idMovimientoPrestamo,idPrestamo,montoInicial,montoCobrar,montoFinal,periodoInicial,periodoFinal,fechaInicial,fechaFinal,descripcion,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion from {0} where idPrestamo=@idPrestamo and idMovimientoPrestamo=@idMovimientoPrestamo", Tablas.PRESTAMO_MOVIMIENTOS));
            // Changes only the status and audit fields of one movement, matched on both the
            // movement id and the loan id.
            updateMovimientoPrestamo = new StringBuilder(string.Format("update {0} set estatus=@estatus,fechaModificacion=@fechaModificacion,usuarioModificacion=@usuarioModificacion where idMovimientoPrestamo=@idMovimientoPrestamo and idPrestamo=@idPrestamo",Tablas.PRESTAMO_MOVIMIENTOS));
            // Returns two candidate ids built from one server timestamp. Each is the given model
            // code followed by the first 16 characters of the time formatted as year, month, day,
            // hour, minute, second and microseconds, which keeps the full date and time plus the
            // first two fractional digits. Callers parse the result with long.Parse, so the codes
            // must be digits and the whole must fit in a long.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idPrestamo, CONCAT(@CODIGO_MODELO_MOVIMIENTO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idMovimientoPrestamo");
            // The " {0}" argument leaves a slot just before the where clause. procesarMovimiento
            // fills it either with nothing or with ",estatus=@estatusPrestamo" so that the same
            // update also closes the loan.
            updateMontoPrestamo = new StringBuilder(string.Format("update {0} set montoRestante=@montoRestante, periodoActual=@periodoActual, fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion{1} where idPrestamo=@idPrestamo",Tablas.PRESTAMO," {0}"));
        }
        /// <summary>
        /// Inserts a loan and, when the insert affects a row, writes its movements. Returns the
        /// loan id, or 0 when the id query yields no row or the insert affects nothing. The outcome
        /// of the movement write does not change the return value.
        /// </summary>
        public long entityAdd(Prestamo prestamo, TipoConexion tipoConexion)
        {
            long idPrestamo = 0;
            long idMovimientoPrestamo = 0;
            parameters = new List<MySqlParameter>();
            // A new id is generated only for an unnumbered loan on the Principal connection.
            // Because the generated id is written back into prestamo, a second call with the same
            // object on Local reuses that id instead of generating another.
            if (prestamo.idPrestamo == 0 && tipoConexion == TipoConexion.Principal) {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", prestamo.CODIGO_MODELO));
                // Only idPrestamo is read from this result; movement ids are generated again
                // inside guardarMovimientos.
                parameters.Add(new MySqlParameter("@CODIGO_MODELO_MOVIMIENTO", new MovimientoPrestamo().CODIGO_MODELO));
                DataTable dtId = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                if (dtId == null || dtId.Rows.Count == 0)
                {
                    return idPrestamo;
                }
                DataRow id = dtId.Rows[0];
                prestamo.idPrestamo = long.Parse(id["idPrestamo"].ToString());
            }
            // Drops the two code parameters so the insert runs with only its own values.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idPrestamo", prestamo.idPrestamo));
            parameters.Add(new MySqlParameter("@idEmpleado", prestamo.empleado.idEmpleado));
            parameters.Add(new MySqlParameter("@fechaPrestamo", prestamo.fechaPrestamo));
            parameters.Add(new MySqlParameter("@fechaInicio", prestamo.fechaInicio));
            parameters.Add(new MySqlParameter("@fechaFin", prestamo.fechaFin));
            parameters.Add(new MySqlParameter("@monto", prestamo.monto));
            parameters.Add(new MySqlParameter("@montoDescuento", prestamo.montoDescuento));
            parameters.Add(new MySqlParameter("@montoRestante", prestamo.montoRestante));
            parameters.Add(new MySqlParameter("@tipoDescuento", prestamo.tipoDescuento));
            parameters.Add(new MySqlParameter("@periodoSemanas", prestamo.periodoSemanas));
            parameters.Add(new MySqlParameter("@periodoActual", prestamo.periodoActual));
            parameters.Add(new MySqlParameter("@idSucursal", prestamo.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@autoriza", prestamo.autoriza));
            parameters.Add(new MySqlParameter("@comentarios", prestamo.comentarios));
            parameters.Add(new MySqlParameter("@estatus", prestamo.estatus));
            parameters.Add(new MySqlParameter("@usuarioCreacion", prestamo.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", prestamo.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", prestamo.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", prestamo.usuarioModificacion));
            int res = ExecuteNonQuery(new ConsultaPrestamo().insertar().ToString(), tipoConexion);
            // guardarMovimientos replaces the parameters list, so it must run only after the loan
            // insert has used it.
            if (res > 0)
            {
               guardarMovimientos(prestamo, tipoConexion);
               idPrestamo = prestamo.idPrestamo;
            }
            return idPrestamo;
        }

        /// <summary>
        /// Inserts one movement with every column bound as a parameter, unlike guardarMovimientos,
        /// which inlines most values. No id is generated here, so the caller must set
        /// idMovimientoPrestamo. That id is returned on success, or 0 when no row is inserted.
        /// </summary>
        public long guardarMovimiento(MovimientoPrestamo movimientoPrestamo, TipoConexion tipoConexion)
        {
            long idMovimientoPrestamo = 0;
            parameters = new List<MySqlParameter>();
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idMovimientoPrestamo", movimientoPrestamo.idMovimientoPrestamo));
            parameters.Add(new MySqlParameter("@idPrestamo", movimientoPrestamo.idPrestamo));
            parameters.Add(new MySqlParameter("@montoInicial", movimientoPrestamo.montoInicial));
            parameters.Add(new MySqlParameter("@montoCobrar", movimientoPrestamo.montoCobrar));
            parameters.Add(new MySqlParameter("@montoFinal", movimientoPrestamo.montoFinal));
            parameters.Add(new MySqlParameter("@periodoInicial", movimientoPrestamo.periodoInicial));
            parameters.Add(new MySqlParameter("@periodoFinal", movimientoPrestamo.periodoFinal));
            parameters.Add(new MySqlParameter("@fechaInicial", movimientoPrestamo.fechaInicial));
            parameters.Add(new MySqlParameter("@fechaFinal", movimientoPrestamo.fechaFinal));
            parameters.Add(new MySqlParameter("@descripcion", movimientoPrestamo.descripcion));
            parameters.Add(new MySqlParameter("@estatus", movimientoPrestamo.estatus));
            parameters.Add(new MySqlParameter("@usuarioCreacion", movimientoPrestamo.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaCreacion", movimientoPrestamo.fechaCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", movimientoPrestamo.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", movimientoPrestamo.usuarioModificacion));
            int resMov = ExecuteNonQuery(new ConsultaPrestamo().insertarMovimientoPrestamo().ToString(), tipoConexion);
            if (resMov > 0)
            {
                idMovimientoPrestamo = movimientoPrestamo.idMovimientoPrestamo;
            }
            return idMovimientoPrestamo;
        }

        /// <summary>
        /// Rewrites or cancels a loan's movement rows depending on the loan status. Returns true
        /// only when the resulting statement affects at least one row. With Autorizado status or
        /// omitirMovimientos set, movements outside status 2 and 3 are deleted and
        /// prestamo.movimientos is inserted. With Cancelado, open movements are marked cancelled.
        /// Any other status builds no statement and returns false.
        /// </summary>
        public bool guardarMovimientos(Prestamo prestamo, TipoConexion tipoConexion)
        {
            // Reset on each call so that a statement built by an earlier call cannot run again
            // when no branch rebuilds it.
            statementMovimientos = new StringBuilder("");
            bool res = false;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPrestamo", prestamo.idPrestamo));
            if (prestamo.estatus == EstatusPrestamo.Autorizado || prestamo.omitirMovimientos)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", prestamo.CODIGO_MODELO));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO_MOVIMIENTO", new MovimientoPrestamo().CODIGO_MODELO));
                // A fresh base id is fetched each time this branch runs, even when there are no
                // movements to insert.
                DataTable dtId = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                if (dtId == null || dtId.Rows.Count == 0)
                {
                    return res;
                }
                DataRow id = dtId.Rows[0];
                // Movements get consecutive ids from this base: with base N, the first row gets N,
                // the second N+1, and so on.
                long idMovimientoPrestamo = long.Parse(id["idMovimientoPrestamo"].ToString());
                if (prestamo.movimientos != null && prestamo.movimientos.Count() > 0)
                {
                    // The delete and the insert go in one command text. Rows in status 2 or 3
                    // survive the delete, so those kept rows plus the new list make up the loan's
                    // movements afterwards. The loan id is inlined as a number rather than bound.
                    statementMovimientos = new StringBuilder(string.Format("delete from {0} where idPrestamo={1} and estatus not in (2,3); insert into {0} (idMovimientoPrestamo,idPrestamo,montoInicial,montoCobrar,montoFinal,periodoInicial,periodoFinal,fechaInicial,fechaFinal,descripcion,estatus,usuarioCreacion,fechaCreacion,fechaModificacion,usuarioModificacion) values ", Tablas.PRESTAMO_MOVIMIENTOS,prestamo.idPrestamo));
                    List<string> values = new List<string>();
                    int indice = 0;
                    foreach (MovimientoPrestamo movimientoPrestamo in prestamo.movimientos)
                    {
                        // Free-text fields are bound as indexed parameters, such as @descripcion0
                        // and @descripcion1 for the first two movements, so each row refers to its
                        // own values within the single command.
                        parameters.Add(new MySqlParameter("@descripcion" + indice, movimientoPrestamo.descripcion));
                        parameters.Add(new MySqlParameter("@usuarioCreacion" + indice, movimientoPrestamo.usuarioCreacion));
                        parameters.Add(new MySqlParameter("@usuarioModificacion" + indice, movimientoPrestamo.usuarioModificacion));
                        // Numbers and dates are written as quoted literals. Amounts are rounded to
                        // two decimals and formatted with the invariant culture so the decimal
                        // separator is a point; for example, 1234.567 becomes '1234.57'. Periods
                        // and status are cast to int, and dates use yyyy-MM-dd HH:mm:ss.
                        // Placeholder {15} is the row index that names the bound parameters.
                        values.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}',@descripcion{15},'{10}',@usuarioCreacion{15},'{12}','{13}',@usuarioModificacion{15})", idMovimientoPrestamo++, prestamo.idPrestamo, Math.Round(movimientoPrestamo.montoInicial, 2), Math.Round(movimientoPrestamo.montoCobrar, 2), Math.Round(movimientoPrestamo.montoFinal, 2), (int)movimientoPrestamo.periodoInicial, (int)movimientoPrestamo.periodoFinal, movimientoPrestamo.fechaInicial.ToString("yyyy-MM-dd HH:mm:ss"), movimientoPrestamo.fechaFinal.ToString("yyyy-MM-dd HH:mm:ss"), movimientoPrestamo.descripcion, (int)movimientoPrestamo.estatus, movimientoPrestamo.usuarioCreacion, movimientoPrestamo.fechaCreacion.ToString("yyyy-MM-dd HH:mm:ss"), movimientoPrestamo.fechaModificacion.ToString("yyyy-MM-dd HH:mm:ss"), movimientoPrestamo.usuarioModificacion, indice));
                        indice++;
                    }
                    // Rows are joined with commas into one multi-row insert, which is closed by a
                    // semicolon.
                    statementMovimientos.Append(string.Join(",", values));
                    statementMovimientos.Append(";");
                }
            }
            else if (prestamo.estatus == EstatusPrestamo.Cancelado)
            {
                // Only movements in status 0 or 1 are switched to Cancelado, matched through
                // @idPrestamo. Rows in other statuses keep their status.
                statementMovimientos = new StringBuilder(string.Format("update {0} set estatus={1} where idPrestamo=@idPrestamo and estatus in (0,1) ", Tablas.PRESTAMO_MOVIMIENTOS, (int)EstatusMovimientoPrestamoAhorro.Cancelado));
            }
            
            // Empty text means no branch built a statement, which includes an authorised loan with
            // no movements. In that case nothing runs and false is returned.
            if (statementMovimientos != null && statementMovimientos.ToString().Trim().Length > 0)  {
                int r = ExecuteNonQuery(statementMovimientos.ToString(), tipoConexion);
                res = r > 0;
            }
            return res;
        }

        /// <summary>
        /// Updates a loan with SQL chosen by ConsultaPrestamo from its status and the
        /// soloActualizarEstatus flag. Only when a row changed does it run guardarMovimientos.
        /// Returns the loan id or 0. Creation fields, fechaPrestamo, periodoActual and sucursal are
        /// not bound here.
        /// </summary>
        public long entityUpdate(Prestamo prestamo, TipoConexion tipoConexion)
        {
            long idPrestamo = 0;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPrestamo", prestamo.idPrestamo));
            parameters.Add(new MySqlParameter("@idEmpleado", prestamo.empleado.idEmpleado));
            parameters.Add(new MySqlParameter("@fechaInicio", prestamo.fechaInicio));
            parameters.Add(new MySqlParameter("@fechaFin", prestamo.fechaFin));
            parameters.Add(new MySqlParameter("@monto", prestamo.monto));
            parameters.Add(new MySqlParameter("@montoDescuento", prestamo.montoDescuento));
            parameters.Add(new MySqlParameter("@montoRestante", prestamo.montoRestante));
            parameters.Add(new MySqlParameter("@tipoDescuento", prestamo.tipoDescuento));
            parameters.Add(new MySqlParameter("@periodoSemanas", prestamo.periodoSemanas));
            parameters.Add(new MySqlParameter("@autoriza", prestamo.autoriza));
            parameters.Add(new MySqlParameter("@comentarios", prestamo.comentarios));
            parameters.Add(new MySqlParameter("@estatus", prestamo.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", prestamo.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", prestamo.usuarioModificacion));
            int res = ExecuteNonQuery(new ConsultaPrestamo().update(prestamo.estatus,prestamo.soloActualizarEstatus).ToString(), tipoConexion);
            if (res > 0)
            {
                guardarMovimientos(prestamo, tipoConexion);
                idPrestamo = prestamo.idPrestamo;
            }
            return idPrestamo;
        }

        /// <summary>
        /// Lists loans matching the employee and branch values passed to ConsultaPrestamo. When
        /// idEmpleado is 0, each loan also gets its movements, limited to the nómina's start date
        /// when a nómina is given. Returns an empty list when no rows come back.
        /// </summary>
        public List<Prestamo> listadoPrestamos(long idEmpleado, long idSucursal, Nomina nomina, bool mostrarTerminados, TipoConexion tipoConexion)
        {
            bool autorizar = false;
            List <Prestamo> prestamos = new List<Prestamo>();
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idEmpleado", idEmpleado));
            parameters.Add(new MySqlParameter("@idSucursal", idSucursal));
            // @fechaInicio is bound only when a nómina is given, and only its date part is sent,
            // as yyyy-MM-dd.
            if (nomina != null) {
                parameters.Add(new MySqlParameter("@fechaInicio", nomina.fechaInicio.ToString("yyyy-MM-dd")));
                autorizar = nomina.estatus == EstatusNomina.Preparada;
            }
            DataTable dtPrestamos = ExecuteReaderParameters(new ConsultaPrestamo().listadoPrestamos(0,idEmpleado, idSucursal, false, mostrarTerminados).ToString(), tipoConexion);
            Prestamo prestamo = null;
            if (dtPrestamos != null && dtPrestamos.Rows.Count > 0) {
                foreach (DataRow dr in dtPrestamos.Rows)
                {
                    // Every column is read through ToString and then parsed. A database NULL
                    // becomes an empty string, which makes the parse throw FormatException.
                    // Integer columns are cast straight to their enums.
                    prestamo = new Prestamo
                    {
                        idPrestamo = long.Parse(dr["idPrestamo"].ToString()),
                        empleado = new Empleado
                        {
                            idEmpleado = long.Parse(dr["idEmpleado"].ToString())
                        },
                        empleadoStr = dr["empleadoStr"].ToString(),
                        fechaPrestamo = Convert.ToDateTime(dr["fechaPrestamo"].ToString()),
                        fechaInicio = Convert.ToDateTime(dr["fechaInicio"].ToString()),
                        fechaFin = Convert.ToDateTime(dr["fechaFin"].ToString()),
                        monto = double.Parse(dr["monto"].ToString()),
                        montoDescuento = double.Parse(dr["montoDescuento"].ToString()),
                        montoRestante = double.Parse(dr["montoRestante"].ToString()),
                        tipoDescuento = (TipoDescuentoPrestamo)int.Parse(dr["tipoDescuento"].ToString()), 
                        periodoSemanas = (PeriodoSemanas)int.Parse(dr["periodoSemanas"].ToString()), 
                        periodoActual = (PeriodoSemanas)int.Parse(dr["periodoActual"].ToString()), 
                        sucursal = new Sucursal {
                            idSucursal = long.Parse(dr["idSucursal"].ToString())
                        },
                        autoriza = dr["autoriza"].ToString(),
                        comentarios = dr["comentarios"].ToString(),
                        estatus = (EstatusPrestamo)int.Parse(dr["estatus"].ToString()), 
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                        usuarioModificacion = dr["usuarioModificacion"].ToString()
                    };
                    // obtenerMovimientosPorIdPrestamo replaces the shared parameters list. That
                    // works here only because the loan query has already run and its rows are held
                    // in dtPrestamos. When idEmpleado is not 0, movimientos is left unset.
                    if (idEmpleado == 0) {
                        prestamo.movimientos = obtenerMovimientosPorIdPrestamo(long.Parse(dr["idPrestamo"].ToString()), nomina, tipoConexion);
                    }
                    prestamos.Add(prestamo);
                }

            }
            return prestamos;
        }

        /// <summary>
        /// Loads a single loan by id with all of its movements, or returns null when no row
        /// matches. Only the first row is used.
        /// </summary>
        public Prestamo prestamoPorId(long idPrestamo, TipoConexion tipoConexion)
        {
            Prestamo prestamo = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPrestamo", idPrestamo));
            DataTable dtPrestamos = ExecuteReaderParameters(new ConsultaPrestamo().listadoPrestamos(idPrestamo,1,0, false, false).ToString(), tipoConexion);
            if (dtPrestamos != null && dtPrestamos.Rows.Count > 0)
            {
                DataRow dr = dtPrestamos.Rows[0];
                prestamo = new Prestamo
                {
                    idPrestamo = long.Parse(dr["idPrestamo"].ToString()),
                    empleado = new Empleado
                    {
                        idEmpleado = long.Parse(dr["idEmpleado"].ToString())
                    },
                    empleadoStr = dr["empleadoStr"].ToString(),
                    fechaPrestamo = Convert.ToDateTime(dr["fechaPrestamo"].ToString()),
                    fechaInicio = Convert.ToDateTime(dr["fechaInicio"].ToString()),
                    fechaFin = Convert.ToDateTime(dr["fechaFin"].ToString()),
                    monto = double.Parse(dr["monto"].ToString()),
                    montoDescuento = double.Parse(dr["montoDescuento"].ToString()),
                    montoRestante = double.Parse(dr["montoRestante"].ToString()),
                    tipoDescuento = (TipoDescuentoPrestamo)int.Parse(dr["tipoDescuento"].ToString()),
                    periodoSemanas = (PeriodoSemanas)int.Parse(dr["periodoSemanas"].ToString()),
                    periodoActual = (PeriodoSemanas)int.Parse(dr["periodoActual"].ToString()),
                    sucursal = new Sucursal
                    {
                        idSucursal = long.Parse(dr["idSucursal"].ToString())
                    },
                    autoriza = dr["autoriza"].ToString(),
                    comentarios = dr["comentarios"].ToString(),
                    estatus = (EstatusPrestamo)int.Parse(dr["estatus"].ToString()),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                    fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                    usuarioModificacion = dr["usuarioModificacion"].ToString()
                };
                // Passing null as the nómina skips the date filter, so every movement of the loan
                // is loaded. movimientos stays null when there are none.
                prestamo.movimientos = obtenerMovimientosPorIdPrestamo(idPrestamo, null, tipoConexion);
            }
            return prestamo;
        }

        /// <summary>
        /// Reads a loan's movements, optionally only those whose date range covers the nómina start
        /// date. Returns null, not an empty list, when nothing matches.
        /// </summary>
        private List<MovimientoPrestamo> obtenerMovimientosPorIdPrestamo(long idPrestamo, Nomina nomina, TipoConexion tipoConexion)
        {
            string filtroNomina = "";
            List<MovimientoPrestamo> movimientos = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPrestamo", idPrestamo));
            if (nomina != null)
            {
                parameters.Add(new MySqlParameter("@fechaInicio", nomina.fechaInicio.ToString("yyyy-MM-dd")));
                // Dates are compared as yyyy-MM-dd text, which sorts the same way as the dates
                // themselves, and BETWEEN includes both ends. For example, a movement running from
                // day 1 to day 7 matches a nómina starting on day 1 or on day 7.
                filtroNomina = " and DATE_FORMAT(@fechaInicio,'%Y-%m-%d') between DATE_FORMAT(fechaInicial,'%Y-%m-%d') and DATE_FORMAT(fechaFinal,'%Y-%m-%d')";
            }
            // Fills the {0} slot of selectMovimientos with the filter or with nothing.
            DataTable dtMovimientos = ExecuteReaderParameters(string.Format(selectMovimientos.ToString(), filtroNomina), tipoConexion);
            if (dtMovimientos != null && dtMovimientos.Rows.Count > 0)
            {
                movimientos = new List<MovimientoPrestamo>();
                foreach (DataRow dr in dtMovimientos.Rows)
                {
                    movimientos.Add(new MovimientoPrestamo
                    {
                        idMovimientoPrestamo = long.Parse(dr["idMovimientoPrestamo"].ToString()),
                        idPrestamo = long.Parse(dr["idPrestamo"].ToString()),
                        montoInicial = double.Parse(dr["montoInicial"].ToString()),
                        montoCobrar = double.Parse(dr["montoCobrar"].ToString()),
                        montoFinal = double.Parse(dr["montoFinal"].ToString()),
                        periodoInicial = (PeriodoSemanas)int.Parse(dr["periodoInicial"].ToString()),
                        periodoFinal = (PeriodoSemanas)int.Parse(dr["periodoFinal"].ToString()),
                        fechaInicial = Convert.ToDateTime(dr["fechaInicial"].ToString()),
                        fechaFinal = Convert.ToDateTime(dr["fechaFinal"].ToString()),
                        descripcion = dr["descripcion"].ToString(),
                        estatus = (EstatusMovimientoPrestamoAhorro)int.Parse(dr["estatus"].ToString()),
                        usuarioCreacion = dr["usuarioCreacion"].ToString(),
                        fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                        fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                        usuarioModificacion = dr["usuarioModificacion"].ToString()
                    });
                }
            }
            return movimientos;
        }

        /// <summary>
        /// Fetches one movement matching both the loan id and the movement id, or returns null when
        /// none matches.
        /// </summary>
        public MovimientoPrestamo obtenerMovimientosPorIds(long idPrestamo, long idMovimientoPrestamo, TipoConexion tipoConexion)
        {
            MovimientoPrestamo movimiento = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idPrestamo", idPrestamo));
            parameters.Add(new MySqlParameter("@idMovimientoPrestamo", idMovimientoPrestamo));
            DataTable dtMovimientos = ExecuteReaderParameters(selectMovimientosPorids.ToString(), tipoConexion);
            if (dtMovimientos != null && dtMovimientos.Rows.Count > 0)
            {
                DataRow dr = dtMovimientos.Rows[0];
                movimiento = new MovimientoPrestamo
                {
                    idMovimientoPrestamo = long.Parse(dr["idMovimientoPrestamo"].ToString()),
                    idPrestamo = long.Parse(dr["idPrestamo"].ToString()),
                    montoInicial = double.Parse(dr["montoInicial"].ToString()),
                    montoCobrar = double.Parse(dr["montoCobrar"].ToString()),
                    montoFinal = double.Parse(dr["montoFinal"].ToString()),
                    periodoInicial = (PeriodoSemanas)int.Parse(dr["periodoInicial"].ToString()),
                    periodoFinal = (PeriodoSemanas)int.Parse(dr["periodoFinal"].ToString()), 
                    fechaInicial = Convert.ToDateTime(dr["fechaInicial"].ToString()),
                    fechaFinal = Convert.ToDateTime(dr["fechaFinal"].ToString()),
                    descripcion = dr["descripcion"].ToString(),
                    estatus = (EstatusMovimientoPrestamoAhorro)int.Parse(dr["estatus"].ToString()),
                    usuarioCreacion = dr["usuarioCreacion"].ToString(),
                    fechaCreacion = Convert.ToDateTime(dr["fechaCreacion"].ToString()),
                    fechaModificacion = Convert.ToDateTime(dr["fechaModificacion"].ToString()),
                    usuarioModificacion = dr["usuarioModificacion"].ToString()
                };
            }
            return movimiento;
        }

        /// <summary>
        /// Stores a movement's new status and, when that status is Cobrado, carries its figures
        /// into the loan. Returns true whenever the movement update affects a row, whatever the
        /// loan update does. Returns false otherwise, and then the loan is not touched.
        /// </summary>
        public bool procesarMovimiento(MovimientoPrestamo movimientoPrestamo, TipoConexion tipoConexion)
        {
            // Parameters for both statements are added at once. The movement update uses the first
            // five, and the loan update reuses the same list for the rest.
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idMovimientoPrestamo", movimientoPrestamo.idMovimientoPrestamo));
            parameters.Add(new MySqlParameter("@idPrestamo", movimientoPrestamo.idPrestamo));
            parameters.Add(new MySqlParameter("@estatus", movimientoPrestamo.estatus));
            parameters.Add(new MySqlParameter("@fechaModificacion", movimientoPrestamo.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", movimientoPrestamo.usuarioModificacion));
            // The loan's remaining amount becomes the movement's final amount, and its current
            // period becomes the movement's starting period.
            parameters.Add(new MySqlParameter("@montoRestante", movimientoPrestamo.montoFinal));
            parameters.Add(new MySqlParameter("@periodoActual", movimientoPrestamo.periodoInicial));
            parameters.Add(new MySqlParameter("@estatusPrestamo", EstatusPrestamo.Finalizado));
            int result = ExecuteNonQuery(updateMovimientoPrestamo.ToString(), tipoConexion);
            if (result > 0)
            {
                if (movimientoPrestamo.estatus == EstatusMovimientoPrestamoAhorro.Cobrado) {
                    string statement = string.Format(updateMontoPrestamo.ToString(), "");
                    // When the movement's first and last periods are equal, the loan status is
                    // also set to Finalizado. For example, a Cobrado movement with montoFinal 500
                    // and both periods 3 leaves the loan at montoRestante 500, periodoActual 3 and
                    // Finalizado.
                    if (movimientoPrestamo.periodoInicial == movimientoPrestamo.periodoFinal) {
                        statement = string.Format(updateMontoPrestamo.ToString(), ",estatus=@estatusPrestamo");
                    }
                    result = ExecuteNonQuery(statement, tipoConexion);
                }
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Deletes every movement of the loan whatever its status, unlike guardarMovimientos, which
        /// keeps status 2 and 3. The loan id is inlined into the text. Returns false when the loan
        /// had no movements.
        /// </summary>
        public bool eliminarMovimientos(long idPrestamo, TipoConexion tipoConexion)
        {
            int result = ExecuteNonQuery(string.Format("delete from {0} where idPrestamo={1}", Tablas.PRESTAMO_MOVIMIENTOS, idPrestamo), tipoConexion);
            return result > 0;
        }

        /// <summary>
        /// Marks the listed loans as Terminado, stamping the server time and the user, first on the
        /// Principal connection and then on the Local one. The return value reflects only the Local
        /// update, because the Principal count is overwritten.
        /// </summary>
        public bool terminarPrestamos(List<long> idsPrestamoTerminar, string usuarioTerminado)
        {
            updateTerminados = new StringBuilder(string.Format("update {0} set estatus=@estatus,fechaTerminado=now(),usuarioTerminado=@usuarioTerminado where idPrestamo in ", Tablas.PRESTAMO));
            // The ids are joined into the IN list, so [10, 11] gives in (10,11). At least one id
            // is needed, since an empty list leaves in ().
            string days = string.Join(",", idsPrestamoTerminar);
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@estatus", (int)EstatusPrestamo.Terminado));
            parameters.Add(new MySqlParameter("@usuarioTerminado", usuarioTerminado));
            updateTerminados.Append("(" + days + ")");
            // Both updates reuse the same text and parameters list. fechaTerminado comes from
            // now() on each server, so the two stamps can differ.
            int result = ExecuteNonQuery(updateTerminados.ToString(), TipoConexion.Principal);
            result = ExecuteNonQuery(updateTerminados.ToString(), TipoConexion.Local);
            return result > 0;
        }

        /// <summary>
        /// Not supported by this repository; calling it throws NotSupportedException.
        /// </summary>
        public IEnumerable<Prestamo> entityList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported by this repository; removal by id throws NotSupportedException.
        /// </summary>
        public int entityRemove(long id, TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }
    }
}
