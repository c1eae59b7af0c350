/*
 * Reads and writes customer credit balances and their movement records in MySQL through query
 * helpers inherited from RepositorioMaestro. Every method fills the inherited parameters list and
 * then passes only the SQL text and connection kind to ExecuteReaderParameters or ExecuteNonQuery,
 * so each method rebuilds that list before its statements. New credit and movement ids are
 * computed before the insert by selectObtenerId, from a code prefix and the server clock.
 * buscarSaldoCliente loads a credit with its movements and derives adjustment totals per movement.
 * procesarAbonoCredito and actualizarMovimiento mark movements as processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccess.Contracts;
using Common.Entities;
using System.Data;
using MySql.Data.MySqlClient;
using Common.Querys;

namespace DataAccess.Repositories
{
    /// <summary>
    /// Of the generic IRepositorioCredito members, only entityAdd and entityUpdate work; entityList
    /// and entityRemove throw NotSupportedException.
    /// </summary>
    public class RepositorioCredito : RepositorioMaestro, IRepositorioCredito
    {
        #region Declaracion Query
        /// <summary>
        /// SQL texts kept as StringBuilder. The constructor builds all of them except
        /// updateProcesados, using table names from Common.Objetos.Tablas. updateProcesados is
        /// rebuilt on every call of procesarAbonoCredito and actualizarMovimiento, so nothing from
        /// an earlier call carries over.
        /// </summary>
        private StringBuilder insertCredito;
        private StringBuilder updateCredito;
        private StringBuilder selectObtenerId;
        private StringBuilder insertMovimientoCredito;
        private StringBuilder selectCredito;
        private StringBuilder selectCreditoPorIdCredito;
        private StringBuilder selectMovimientosCredito;
        private StringBuilder selectMovimientosCreditoPorId;
        private StringBuilder updateProcesados;
        #endregion

        #region Constructor
        public RepositorioCredito()
            : base()
        {
            // Returns one row with two ids. Each id is a prefix parameter followed by 16 digits:
            // the 14 digits of year through second, then the first 2 digits of the fractional
            // second from NOW(3). The caller reads whichever column it needs. The result is then
            // parsed as a long, so the prefix must be numeric.
            selectObtenerId = new StringBuilder("select CONCAT(@CODIGO_MODELO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idCredito, CONCAT(@CODIGO_MODELO_MOVIMIENTO,left(date_format(NOW(3),'%Y%m%d%H%i%s%f'),16)) as idMovimientoCredito ");

            insertCredito = new StringBuilder(string.Format(@"insert into {0} (idCredito,idCliente,creditoActual,fechaCreacion,usuarioCreacion,fechaModificacion,usuarioModificacion) values (@idCredito,@idCliente,@creditoActual,@fechaCreacion,@usuarioCreacion,@fechaModificacion,@usuarioModificacion)", Common.Objetos.Tablas.CREDITO));
            updateCredito = new StringBuilder(string.Format(@"update {0} set creditoActual=@creditoActual,fechaModificacion=@fechaModificacion, usuarioModificacion=@usuarioModificacion where idCredito=@idCredito", Common.Objetos.Tablas.CREDITO));

            insertMovimientoCredito = new StringBuilder(string.Format(@"insert into {0} (idMovimientoCredito,idCredito,tipo,origen,fechaOrigen,idSucursal,folio,comentarios,montoInicial,monto,montoFinal,fechaCreacion,usuarioCreacion,idFormaPago,referencia,idRemision,procesado) values (@idMovimientoCredito,@idCredito,@tipo,@origen,@fechaOrigen,@idSucursal,@folio,@comentarios,@montoInicial,@monto,@montoFinal,@fechaCreacion,@usuarioCreacion,@idFormaPago,@referencia,@idRemision,@procesado)", Common.Objetos.Tablas.MOVIMIENTOS_CREDITO));
            // The left join from the client table still returns a row for a client who has no
            // credit row. In that case idCredito and creditoActual come back as 0 and the dates as
            // '0001-01-01 12:00:00', which buscarSaldoCliente parses without special cases.
            selectCredito = new StringBuilder(string.Format(@"select ifnull(B.idCredito,0) as idCredito,A.idCliente,ifnull(B.creditoActual,0) as creditoActual,ifnull(B.fechaCreacion,'0001-01-01 12:00:00') as fechaCreacion,B.usuarioCreacion,ifnull(B.fechaCreacion,'0001-01-01 12:00:00') as fechaModificacion,B.usuarioModificacion, A.creditoMaximo from {0} A left join {1} B on (A.idCliente=B.idCliente) where A.idCliente=@idCliente", Common.Objetos.Tablas.CLIENTE, Common.Objetos.Tablas.CREDITO));
            // The extra A.idCliente=B.idCliente condition in the where clause discards the
            // unmatched rows of the left join. An unknown idCredito therefore yields no row at
            // all, instead of a row of defaults.
            selectCreditoPorIdCredito = new StringBuilder(string.Format(@"select ifnull(B.idCredito,0) as idCredito,A.idCliente,ifnull(B.creditoActual,0) as creditoActual,ifnull(B.fechaCreacion,'0001-01-01 12:00:00') as fechaCreacion,B.usuarioCreacion,ifnull(B.fechaCreacion,'0001-01-01 12:00:00') as fechaModificacion,B.usuarioModificacion, A.creditoMaximo from {0} A left join {1} B on (A.idCliente=B.idCliente) where A.idCliente=B.idCliente and B.idCredito=@idCredito", Common.Objetos.Tablas.CLIENTE, Common.Objetos.Tablas.CREDITO));
            selectMovimientosCredito = new StringBuilder(string.Format(@"select idMovimientoCredito,idCredito,tipo,origen,fechaOrigen,idSucursal,folio,comentarios,montoInicial,monto,montoFinal,fechaCreacion,usuarioCreacion,procesado,procesado as seleccionado,idRemision from {0} where idCredito=@idCredito order by idMovimientoCredito desc", Common.Objetos.Tablas.MOVIMIENTOS_CREDITO));
            selectMovimientosCreditoPorId = new StringBuilder(string.Format(@"select idMovimientoCredito,idCredito,tipo,origen,fechaOrigen,idSucursal,folio,comentarios,montoInicial,monto,montoFinal,fechaCreacion,usuarioCreacion,procesado,procesado as seleccionado,idRemision,referencia from {0} where idMovimientoCredito=@idMovimientoCredito", Common.Objetos.Tablas.MOVIMIENTOS_CREDITO));
        }
        #endregion

        #region IRepositorioCredito Members
        /// <summary>
        /// Inserts a credit row and returns its id, or 0 when no id could be generated or no row
        /// was inserted. On success credito.idCredito also holds the id, because the generated
        /// value is written back to the entity.
        /// </summary>
        public long entityAdd(Credito credito, Common.ValueObjects.TipoConexion tipoConexion)
        {
            long idCreado = 0;
            parameters = new List<MySqlParameter>();

            // An id is generated only for a new credit (idCredito 0) on a SIMPLE connection. In
            // every other case the id already on the entity goes into the insert.
            if (credito.idCredito == 0 && tipoConexion == Common.ValueObjects.TipoConexion.SIMPLE)
            {
                parameters.Add(new MySqlParameter("@CODIGO_MODELO", credito.CODIGO_MODELO));
                parameters.Add(new MySqlParameter("@CODIGO_MODELO_MOVIMIENTO", "86"));
                DataTable datos = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                // If the id query returns nothing, the method returns 0 before any insert runs.
                if (datos == null || datos.Rows.Count == 0)
                {
                    return idCreado;
                }
                else
                {
                    DataRow row = datos.Rows[0];
                    credito.idCredito = long.Parse(row["idCredito"].ToString());
                }
            }

            // Clearing drops the two prefix parameters used by the id query, so the insert
            // receives only its own parameters.
            parameters.Clear();
            parameters.Add(new MySqlParameter("@idCredito", credito.idCredito));
            parameters.Add(new MySqlParameter("@idCliente", credito.cliente.idCliente));
            parameters.Add(new MySqlParameter("@creditoActual", credito.creditoActual));
            parameters.Add(new MySqlParameter("@fechaCreacion", credito.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", credito.usuarioCreacion));
            parameters.Add(new MySqlParameter("@fechaModificacion", credito.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", credito.usuarioModificacion));

            int totalGuardadas = ExecuteNonQuery(insertCredito.ToString(), tipoConexion);

            if (totalGuardadas > 0)
            {
                idCreado = credito.idCredito;
            }

            return idCreado;
        }

        public IEnumerable<Credito> entityList()
        {
            throw new NotSupportedException();
        }

        public int entityRemove(long idCredito, Common.ValueObjects.TipoConexion tipoConexion)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Changes only creditoActual and the modification stamp of an existing credit. It returns
        /// the credit id when at least one row was affected, otherwise 0.
        /// </summary>
        public long entityUpdate(Credito credito, Common.ValueObjects.TipoConexion tipoConexion)
        {
            long idCreado = 0;
            parameters = new List<MySqlParameter>();

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idCredito", credito.idCredito));
            parameters.Add(new MySqlParameter("@creditoActual", credito.creditoActual));
            parameters.Add(new MySqlParameter("@fechaModificacion", credito.fechaModificacion));
            parameters.Add(new MySqlParameter("@usuarioModificacion", credito.usuarioModificacion));

            int totalGuardadas = ExecuteNonQuery(updateCredito.ToString(), tipoConexion);

            if (totalGuardadas > 0)
            {
                idCreado = credito.idCredito;
            }

            return idCreado;
        }
        #endregion

        #region Credito
        /// <summary>
        /// Loads a credit either by client (porIdCredito false) or by credit id (true), then fills
        /// its movements from fechaInicio onward. If no credit row is found, it returns a new
        /// Credito with default values and no movements.
        /// </summary>
        public Credito buscarSaldoCliente(long idCliente, DateTime fechaInicio, long idCredito, bool porIdCredito, Common.ValueObjects.TipoConexion tipoConexion)
        {
            Credito credito = new Credito();
            #region Datos Credito
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCliente", idCliente));
            // Both parameters are added because the query that runs depends on porIdCredito, and
            // each query uses only one of them.
            parameters.Add(new MySqlParameter("@idCredito", idCredito));

            DataTable datos = new DataTable();
            if (porIdCredito)
            {
                datos = ExecuteReaderParameters(selectCreditoPorIdCredito.ToString(), tipoConexion);
            }
            else
            {
                datos = ExecuteReaderParameters(selectCredito.ToString(), tipoConexion);
            }
            if (datos != null && datos.Rows.Count > 0)
            {
                DataRow row = datos.Rows[0];
                credito.idCredito = long.Parse(row["idCredito"].ToString());
                credito.cliente = new Cliente { idCliente = long.Parse(row["idCliente"].ToString()) };
                credito.creditoActual = double.Parse(row["creditoActual"].ToString());
                credito.fechaCreacion = Convert.ToDateTime(row["fechaCreacion"].ToString());
                credito.usuarioCreacion = row["usuarioCreacion"].ToString();
                credito.fechaModificacion = Convert.ToDateTime(row["fechaModificacion"].ToString());
                credito.usuarioModificacion = row["usuarioModificacion"].ToString();

                credito.creditoMaximo = double.Parse(row["creditoMaximo"].ToString());

                // The movement query is built by ConsultaCredito with @idCredito and @fechaInicio.
                // It uses the id read from the row, so lookup by client also gets the right
                // movements.
                parameters.Clear();
                parameters.Add(new MySqlParameter("@idCredito", credito.idCredito));
                parameters.Add(new MySqlParameter("@fechaInicio", fechaInicio));

                datos = ExecuteReaderParameters(new ConsultaCredito().movimientoCredito(false, fechaInicio).ToString(), tipoConexion);

                if (datos != null && datos.Rows.Count > 0)
                {
                    // total becomes tieneAjustes: the number of origin-6 rows tied to the same
                    // idRemision. It is reset for every row, so only tipo 0 / origen 2 rows can
                    // have a nonzero count.
                    int total = 0;
                    double monto = 0;
                    List<MovimientosCredito> movimientos = new List<MovimientosCredito>();
                    foreach (DataRow rowMovimiento in datos.Rows)
                    {
                        total = 0;
                        // Rows with origen 6 contribute 0 to valorRegistro. Every other row starts
                        // from its own monto.
                        monto = int.Parse(rowMovimiento["origen"].ToString()) == 6 ? 0 : double.Parse(rowMovimiento["monto"].ToString());
                        if (int.Parse(rowMovimiento["tipo"].ToString()) == 0 && int.Parse(rowMovimiento["origen"].ToString()) == 2)
                        {
                            // The filter is set on the table's shared DefaultView and replaced on
                            // each match. The foreach walks datos.Rows directly, so the filter
                            // never changes which rows the loop visits.
                            DataView dv = new DataView();
                            DataTable dt = new DataTable();
                            dv = datos.DefaultView;
                            dv.RowFilter = string.Format("idRemision='{0}' and origen=6", rowMovimiento["idRemision"].ToString());
                            dt = dv.ToTable();
                            total = dt.Rows.Count;
                            if (dt.Rows.Count > 0)
                            {
                                // The value is the negated sum of the linked origin-6 montos plus
                                // the absolute value of this row's monto. For example, monto 500
                                // with linked rows of 100 and 50 gives -150 + 500 = 350.
                                monto = Convert.ToDouble(dt.Compute("SUM(monto)", string.Empty)) * -1 + Math.Abs(double.Parse(rowMovimiento["monto"].ToString()));
                            }
                        }

                        // Columns such as sucursalStr, idSucursalPago and fechaProceso come from
                        // the ConsultaCredito query. An empty fechaProceso becomes
                        // DateTime.MinValue and an empty string. filtro is the uppercased
                        // concatenation of folio, comentarios and monto. For example, folio 12,
                        // comentarios "abono" and monto 50 give "12ABONO50".
                        movimientos.Add(new MovimientosCredito
                        {
                            idMovimientoCredito = long.Parse(rowMovimiento["idMovimientoCredito"].ToString()),
                            idCredito = long.Parse(rowMovimiento["idCredito"].ToString()),
                            tipo = (Common.ValueObjects.TipoMovimientoFinanciero)int.Parse(rowMovimiento["tipo"].ToString()),
                            origen = (Common.ValueObjects.OrigenMovimientoFinanciero)int.Parse(rowMovimiento["origen"].ToString()),
                            fechaOrigen = Convert.ToDateTime(rowMovimiento["fechaOrigen"].ToString()),
                            sucursal = new Sucursal
                            {
                                idSucursal = long.Parse(rowMovimiento["idSucursal"].ToString())
                            },
                            folio = int.Parse(rowMovimiento["folio"].ToString()),
                            comentarios = rowMovimiento["comentarios"].ToString(),
                            montoInicial = double.Parse(rowMovimiento["montoInicial"].ToString()),
                            monto = double.Parse(rowMovimiento["monto"].ToString()),
                            montoFinal = double.Parse(rowMovimiento["montoFinal"].ToString()),
                            fechaCreacion = Convert.ToDateTime(rowMovimiento["fechaCreacion"].ToString()),
                            usuarioCreacion = rowMovimiento["usuarioCreacion"].ToString(),
                            procesado = bool.Parse(rowMovimiento["procesado"].ToString()),
                            seleccionado = bool.Parse(rowMovimiento["seleccionado"].ToString()),
                            idRemision = long.Parse(rowMovimiento["idRemision"].ToString()),
                            sucursalStr = rowMovimiento["sucursalStr"].ToString(),
                            sucursalProcesoStr = rowMovimiento["sucursalProcesoStr"].ToString(),
                            sucursalProceso = new Sucursal
                            {
                                idSucursal = long.Parse(rowMovimiento["idSucursalPago"].ToString())
                            },
                            fechaProceso = rowMovimiento["fechaProceso"].ToString().Trim().Length == 0 ? DateTime.MinValue : Convert.ToDateTime(rowMovimiento["fechaProceso"].ToString()),
                            fechaProcesoStr = rowMovimiento["fechaProceso"].ToString().Trim().Length == 0 ? "" : rowMovimiento["fechaProceso"].ToString(),
                            tieneAjustes = total,
                            valorRegistro = Math.Abs(monto),
                            filtro = string.Format("{0}{1}{2}", rowMovimiento["folio"], rowMovimiento["comentarios"], rowMovimiento["monto"]).ToUpper()
                        });
                    }

                    // movimientos is assigned only when the movement query returned rows.
                    // Otherwise it keeps whatever value a new Credito has.
                    credito.movimientos = movimientos;
                }

            }

            #endregion

            return credito;
        }

        /// <summary>
        /// Inserts one movement row. It returns the id generated here, or 0 when the caller already
        /// set idMovimientoCredito. In that case the insert still runs with the caller's id. The
        /// affected-row count of the insert is not used.
        /// </summary>
        public long guardarMovimiento(MovimientosCredito movimientosCredito, Common.ValueObjects.TipoConexion tipoConexion)
        {
            long idCreado = 0;
            parameters = new List<MySqlParameter>();

            parameters.Clear();
            // The id query needs both prefix parameters even though only the idMovimientoCredito
            // column is read. The credit prefix is therefore filled with the fixed value shown.
            parameters.Add(new MySqlParameter("@CODIGO_MODELO", "37"));
            parameters.Add(new MySqlParameter("@CODIGO_MODELO_MOVIMIENTO", movimientosCredito.CODIGO_MODELO));
            parameters.Add(new MySqlParameter("@idCredito", movimientosCredito.idCredito));
            parameters.Add(new MySqlParameter("@tipo", movimientosCredito.tipo));
            parameters.Add(new MySqlParameter("@origen", movimientosCredito.origen));
            parameters.Add(new MySqlParameter("@fechaOrigen", movimientosCredito.fechaOrigen));
            parameters.Add(new MySqlParameter("@idSucursal", movimientosCredito.sucursal.idSucursal));
            parameters.Add(new MySqlParameter("@folio", movimientosCredito.folio));
            parameters.Add(new MySqlParameter("@comentarios", movimientosCredito.comentarios));
            parameters.Add(new MySqlParameter("@montoInicial", movimientosCredito.montoInicial));
            parameters.Add(new MySqlParameter("@monto", movimientosCredito.monto));
            parameters.Add(new MySqlParameter("@montoFinal", movimientosCredito.montoFinal));
            parameters.Add(new MySqlParameter("@fechaCreacion", movimientosCredito.fechaCreacion));
            parameters.Add(new MySqlParameter("@usuarioCreacion", movimientosCredito.usuarioCreacion));
            parameters.Add(new MySqlParameter("@procesado", movimientosCredito.procesado ? 1 : 0));
            parameters.Add(new MySqlParameter("@idFormaPago", movimientosCredito.idFormaPago));
            parameters.Add(new MySqlParameter("@referencia", movimientosCredito.referencia));
            parameters.Add(new MySqlParameter("@idRemision", movimientosCredito.idRemision));

            // All insert parameters are added before the id query runs, so the same list serves
            // both statements and only @idMovimientoCredito is appended afterwards.
            if (movimientosCredito.idMovimientoCredito == 0)
            {
                DataTable datos = ExecuteReaderParameters(selectObtenerId.ToString(), tipoConexion);
                if (datos != null && datos.Rows.Count > 0)
                {
                    DataRow row = datos.Rows[0];

                    idCreado = long.Parse(row["idMovimientoCredito"].ToString());
                }

                if (idCreado > 0)
                {
                    // The generated id is written back to the entity, so the caller can use it
                    // after the call.
                    movimientosCredito.idMovimientoCredito = idCreado;
                    parameters.Add(new MySqlParameter("@idMovimientoCredito", idCreado));
                }
            }
            else
            {
                parameters.Add(new MySqlParameter("@idMovimientoCredito", movimientosCredito.idMovimientoCredito));
            }

            ExecuteNonQuery(insertMovimientoCredito.ToString(), tipoConexion);

            return idCreado;
        }

        /// <summary>
        /// Sets procesado=1 on the movement ids listed in credito.creditosProcesar. It returns
        /// credito.idCredito when any row changed, otherwise 0.
        /// </summary>
        public long procesarAbonoCredito(Credito credito, bool esCancelarRemision, Common.ValueObjects.TipoConexion tipoConexion)
        {
            long idCreado = 0;
            parameters = new List<MySqlParameter>();

            // Double formatting: this first pass fills the table name and puts the literal
            // placeholders "{0}" and "{1}" back into the text. The result reads "update T set
            // procesado=1{1} where idMovimientoCredito in ({0}); ", ready for the second pass.
            updateProcesados = new StringBuilder(string.Format(@"update {0} set procesado=1{2} where idMovimientoCredito in ({1}); ", Common.Objetos.Tablas.MOVIMIENTOS_CREDITO, "{0}", "{1}"));
            if (credito.creditosProcesar != null && credito.creditosProcesar.Count > 0)
            {
                string ctProc = "";

                // The payment branch and date are added only when a Cargo movement exists and the
                // call is not cancelling a remission. The branch comes from the first Cargo
                // movement's sucursalProceso, and fechaProceso uses the server clock.
                if (credito.movimientos != null && credito.movimientos.Count() > 0
                    && credito.movimientos.Where(x => x.tipo == Common.ValueObjects.TipoMovimientoFinanciero.Cargo).Count() > 0
                    && !esCancelarRemision)
                {
                    ctProc = ",idSucursalPago=" + credito.movimientos.Where(x => x.tipo == Common.ValueObjects.TipoMovimientoFinanciero.Cargo).First().sucursalProceso.idSucursal.ToString() + ",fechaProceso=now() ";
                }

                // Second pass: the ids are joined with commas into the in-list, and the extra set
                // clause follows procesado=1. For example, ids 11 and 12 with no Cargo give
                // "update T set procesado=1 where idMovimientoCredito in (11,12); ".
                updateProcesados = new StringBuilder(
                        string.Format(
                            updateProcesados.ToString(),
                            string.Join(",", credito.creditosProcesar),
                            ctProc
                        )
                    );
            }

            int totalGuardadas = ExecuteNonQuery(updateProcesados.ToString(), tipoConexion);

            if (totalGuardadas > 0)
            {
                idCreado = credito.idCredito;
            }

            return idCreado;
        }

        /// <summary>
        /// Fetches one movement by id through the single-row variant of the ConsultaCredito query.
        /// It returns null when no row matches. Unlike buscarSaldoCliente, it fills referencia but
        /// not tieneAjustes, valorRegistro or filtro.
        /// </summary>
        public MovimientosCredito obtenerMovimientoCreditoPorId(long idMovimientoCredito, Common.ValueObjects.TipoConexion tipoConexion)
        {
            MovimientosCredito movimientosCredito = null;
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idMovimientoCredito", idMovimientoCredito));

            // When the first argument is true the query is built for lookup by
            // @idMovimientoCredito, so the date argument is passed as DateTime.MinValue.
            DataTable datos = ExecuteReaderParameters(new ConsultaCredito().movimientoCredito(true, DateTime.MinValue).ToString(), tipoConexion);
            if (datos != null && datos.Rows.Count > 0)
            {
                DataRow rowMovimiento = datos.Rows[0];

                movimientosCredito = new MovimientosCredito
                {
                    idMovimientoCredito = long.Parse(rowMovimiento["idMovimientoCredito"].ToString()),
                    idCredito = long.Parse(rowMovimiento["idCredito"].ToString()),
                    tipo = (Common.ValueObjects.TipoMovimientoFinanciero)int.Parse(rowMovimiento["tipo"].ToString()),
                    origen = (Common.ValueObjects.OrigenMovimientoFinanciero)int.Parse(rowMovimiento["origen"].ToString()),
                    fechaOrigen = Convert.ToDateTime(rowMovimiento["fechaOrigen"].ToString()),
                    sucursal = new Sucursal
                    {
                        idSucursal = int.Parse(rowMovimiento["idSucursal"].ToString())
                    },
                    folio = int.Parse(rowMovimiento["folio"].ToString()),
                    comentarios = rowMovimiento["comentarios"].ToString(),
                    montoInicial = double.Parse(rowMovimiento["montoInicial"].ToString()),
                    monto = double.Parse(rowMovimiento["monto"].ToString()),
                    montoFinal = double.Parse(rowMovimiento["montoFinal"].ToString()),
                    fechaCreacion = Convert.ToDateTime(rowMovimiento["fechaCreacion"].ToString()),
                    usuarioCreacion = rowMovimiento["usuarioCreacion"].ToString(),
                    procesado = bool.Parse(rowMovimiento["procesado"].ToString()),
                    seleccionado = bool.Parse(rowMovimiento["seleccionado"].ToString()),
                    idRemision = long.Parse(rowMovimiento["idRemision"].ToString()),
                    referencia = rowMovimiento["referencia"].ToString(),
                    sucursalStr = rowMovimiento["sucursalStr"].ToString(),
                    sucursalProcesoStr = rowMovimiento["sucursalProcesoStr"].ToString(),
                    sucursalProceso = new Sucursal
                    {
                        idSucursal = long.Parse(rowMovimiento["idSucursalPago"].ToString())
                    },
                    fechaProceso = rowMovimiento["fechaProceso"].ToString().Trim().Length == 0 ? DateTime.MinValue : Convert.ToDateTime(rowMovimiento["fechaProceso"].ToString()),
                    fechaProcesoStr = rowMovimiento["fechaProceso"].ToString().Trim().Length == 0 ? "" : rowMovimiento["fechaProceso"].ToString()
                };
            }

            return movimientosCredito;
        }

        /// <summary>
        /// Marks as processed every movement that shares this movement's idRemision, tipo and
        /// folio, stamping them with its fechaProceso. tipo and folio are numbers written straight
        /// into the SQL text, while idRemision and fechaProceso go in as parameters.
        /// </summary>
        public long actualizarMovimiento(MovimientosCredito movimientosCredito, Common.ValueObjects.TipoConexion tipoConexion)
        {
            long idCreado = 0;
            parameters = new List<MySqlParameter>();

            parameters.Clear();
            parameters.Add(new MySqlParameter("@idRemision", movimientosCredito.idRemision));
            parameters.Add(new MySqlParameter("@fechaProceso", movimientosCredito.fechaProceso));

            try
            {
                // idSucursalPago is set only when sucursalProceso exists and has a positive id.
                // Otherwise the column is left as it was.
                if (movimientosCredito.sucursalProceso != null && movimientosCredito.sucursalProceso.idSucursal > 0)
                {
                    updateProcesados = new StringBuilder(string.Format(@"update {0} set procesado=1,idSucursalPago={3},fechaProceso=@fechaProceso where idRemision=@idRemision and tipo={1} and folio={2} ", Common.Objetos.Tablas.MOVIMIENTOS_CREDITO, (int)movimientosCredito.tipo, movimientosCredito.folio, movimientosCredito.sucursalProceso.idSucursal));
                }
                else
                {
                    updateProcesados = new StringBuilder(string.Format(@"update {0} set procesado=1,fechaProceso=@fechaProceso where idRemision=@idRemision and tipo={1} and folio={2} ", Common.Objetos.Tablas.MOVIMIENTOS_CREDITO, (int)movimientosCredito.tipo, movimientosCredito.folio));
                }

                ExecuteNonQuery(updateProcesados.ToString(), tipoConexion);

                // The movement's own id is returned whenever the update ran without an exception,
                // however many rows it changed. Any exception leaves the result at 0.
                idCreado = movimientosCredito.idMovimientoCredito;
            }
            catch (Exception)
            {
            }

            return idCreado;
        }
        #endregion

        #region Reportes
        /// <summary>
        /// Returns the raw movement table for a client's credit from fechaInicio onward, for
        /// reporting. It returns null, not an empty table, when the client is missing or has no
        /// movements.
        /// </summary>
        public DataTable buscarSaldoClienteReporte(long idCliente, DateTime fechaInicio, Common.ValueObjects.TipoConexion tipoConexion)
        {
            DataTable oDataTable = null;
            #region Datos Credito
            parameters = new List<MySqlParameter>();
            parameters.Add(new MySqlParameter("@idCliente", idCliente));

            DataTable datos = ExecuteReaderParameters(selectCredito.ToString(), tipoConexion);
            if (datos != null && datos.Rows.Count > 0)
            {
                DataRow row = datos.Rows[0];
                // A client with no credit row yields idCredito 0 from the left join, so the
                // movement query then runs for credit 0.
                long idCredito = long.Parse(row["idCredito"].ToString());                

                parameters.Clear();
                parameters.Add(new MySqlParameter("@idCredito", idCredito));
                parameters.Add(new MySqlParameter("@fechaInicio", fechaInicio));

                datos = ExecuteReaderParameters(new ConsultaCredito().movimientoCredito(false, fechaInicio).ToString(), tipoConexion);

                if (datos != null && datos.Rows.Count > 0)
                {
                    // The DataTable is returned exactly as the query produced it, without the
                    // per-row derivations done in buscarSaldoCliente.
                    oDataTable = datos;
                }

            }

            #endregion

            return oDataTable;
        }
        #endregion
    }
}
